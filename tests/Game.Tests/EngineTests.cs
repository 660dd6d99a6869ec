/*
 * Each test makes bare GameObjects in a new scene, adds one helper, advances the engine with
 * Engine.Step and reads the resulting transform or vector.
 */
using UnityEngine;
using Xunit;

// The engine-side helpers of src, run on the engine stand-in as the scene runs them.
public class EngineTests {

	[Fact]
	public void WaitIconTurnsTwelveDegreesPerTickOfUnscaledTime() {
		TestScene.New();
		GameObject icon = new GameObject("icon");
		icon.AddComponent<WaitIconRotation>();
		// With timeScale at 0 the icon still turns, so it runs on unscaled time. 0.06 s gives 24
		// degrees, and a further 0.01 s adds nothing.
		Time.timeScale = 0f;
		Engine.Step(0.06f);
		Assert.Equal(24f, icon.transform.eulerAngles.z, 3);
		Engine.Step(0.01f);
		Assert.Equal(24f, icon.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void LookAtAndCopyRotationFollowTheirTargets() {
		TestScene.New();
		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(10, 0, 0);
		GameObject cam = new GameObject("cam");
		cam.AddComponent<CameraLookAtHelper>().Target = target.transform;
		GameObject copy = new GameObject("copy");
		copy.AddComponent<CopyRotation>().CopyFrom = cam.transform;
		Engine.Step(0.1f);
		// A second step lets the copy read the camera's turned rotation whichever component
		// updates first.
		Engine.Step(0.1f);
		Assert.Equal(1f, cam.transform.forward.x, 3);
		Assert.Equal(90f, copy.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void InstantiatedPrefabPointsAtItsOwnChildren() {
		Scene s = TestScene.New();
		GameObject prefab = s.Prefab("looker");
		GameObject child = Scene.AddChild(prefab, "eye");
		prefab.AddComponent<CameraLookAtHelper>().Target = child.transform;
		GameObject copy = Object.Instantiate(prefab);
		Transform copied = copy.GetComponent<CameraLookAtHelper>().Target;
		Assert.NotSame(child.transform, copied);
		// The clone's target is remapped to the clone's own child, not the prefab's.
		Assert.Same(copy.transform, copied.parent);
	}

	[Fact]
	public void DirectionForceGivesEachDirectionsVector() {
		Assert.Equal(Vector3.left + Vector3.up, DirectionForceHelper.GetDirectionForceVector(DirectionForceHelper.DirectionForce.LeftUp));
		Assert.Equal(Vector3.forward + Vector3.down, DirectionForceHelper.GetDirectionForceVector(DirectionForceHelper.DirectionForce.ForwardDown));
		Assert.Equal(Vector3.zero, DirectionForceHelper.GetDirectionForceVector(DirectionForceHelper.DirectionForce.None));
	}
}
