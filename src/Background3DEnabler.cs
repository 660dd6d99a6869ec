/*
 * Shows the 3D character model behind menu screens and turns it on or off as GUI transitions
 * change state. It starts inactive and listens to the transition manager. A state listed in
 * EnableOnState activates it, refreshes the model and moves the camera to that entry's camera
 * state, while any other state hides it. The model is rebuilt only when the mesh name changes. The
 * JalbetiaMainMenuAnim added to each model drives idle salutes, clicks and the power-up played
 * after a rank-up.
 */
using UnityEngine;

public class Background3DEnabler : MonoBehaviorSingleton<Background3DEnabler>
{
    [System.Serializable]
    public class EnableStates
    {
        public string State;
        public JalbetiaMenuCamera.State CameraState;
    }

    public EnableStates[] EnableOnState;
    public GameObject ModelParent;
    public JalbetiaMenuCamera Cam;
    private GameObject currentModel;
    [HideInInspector]
    public JalbetiaMainMenuAnim jalbetiaMMAnim;
    private string currentMeshName;

    protected override void Initialize()
    {
        base.Initialize();

        gameObject.SetActive(false);

        MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.OnChangeState += OnChangeState;
    }

    public void RefreshMesh()
    {
        // Without an account or a current character, the default mesh "FlyingKick" is shown.
        string meshName = "FlyingKick";

        if (MonoBehaviorSingleton<PlayerAccount>.IsAvailable() && MonoBehaviorSingleton<PlayerAccount>.Instance.GetActualCharacter() != null)
        {
            meshName = MonoBehaviorSingleton<PlayerAccount>.Instance.GetActualCharacter().jalbetiaDefinition.MeshName;
        }

        if (meshName != currentMeshName)
        {
            RefreshMesh(meshName);
        }
    }

    public void RefreshMesh(string meshName)
    {
        RuntimeAnimatorController ctrl = MonoBehaviorSingleton<CharacterFactory>.Instance.GetMainMenuController();

        // A name equal to currentMeshName leaves the existing model in place, so repeated calls
        // for the same character do not rebuild it.
        if (meshName != currentMeshName)
        {
            if (currentModel)
            {
                Destroy(currentModel);
            }

            currentMeshName = meshName;
            currentModel = MonoBehaviorSingleton<CharacterFactory>.Instance.GetModel(meshName);
            // A new JalbetiaMainMenuAnim is added to each freshly built model, and jalbetiaMMAnim
            // is pointed at it.
            jalbetiaMMAnim = currentModel.AddComponent<JalbetiaMainMenuAnim>();

            currentModel.GetComponent<Animator>().runtimeAnimatorController = ctrl;
            currentModel.transform.SetParent(ModelParent.transform, false);
            currentModel.transform.localPosition = Vector3.zero;
            currentModel.transform.localRotation = Quaternion.identity;

            // Each renderer's object is moved to this object's layer, so the model renders on the
            // same layer as the background.
            Renderer[] allRenderers = currentModel.GetComponentsInChildren<Renderer>();

            foreach (var renderer in allRenderers)
            {
                renderer.gameObject.layer = gameObject.layer;
            }
        }
    }

    public void JalbetiaPowerUp()
    {
        // This needs both a model and its anim component. The added JalbetiaPowerUp runs the
        // particles and then removes itself.
        if (jalbetiaMMAnim != null && currentModel != null)
        {
            JalbetiaPowerUp powerUpAnim = currentModel.AddComponent<JalbetiaPowerUp>();
            powerUpAnim.SetData(currentModel.transform);
            jalbetiaMMAnim.PlayPowerUp();
        }
    }

    public void OnJalbetiaClicked()
    {
        if (jalbetiaMMAnim != null)
        {
            jalbetiaMMAnim.TriggerAnimation();
        }
    }

    private void OnChangeState(string state)
    {
        // SetActive is called only when the active state actually has to change.
        var enableThisState = IsEnabledIn(state);
        if (enableThisState && !gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        else if (!enableThisState && gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }

        if (enableThisState)
        {
            RefreshMesh();
            SetCamState(state);
        }
    }

    private bool IsEnabledIn(string state)
    {
        foreach (var st in EnableOnState)
        {
            if (state == st.State)
            {
                return true;
            }
        }
        return false;
    }

    private void SetCamState(string state)
    {
        // Every matching entry is applied in order, so if state names are duplicated, the last
        // entry's camera state wins.
        foreach (var st in EnableOnState)
        {
            if (state == st.State)
            {
                Cam.SetState(st.CameraState);
            }
        }
    }
}
