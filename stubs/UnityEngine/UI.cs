// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent) and UnityEngine.UI (fields and events;
// a click is the host invoking Button.onClick).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent {
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			calls.Add(call);
		}

		public void RemoveListener(UnityAction call) {
			calls.RemoveAll(c => c.Equals(call));
		}

		public void RemoveAllListeners() {
			calls.Clear();
		}

		public void Invoke() {
			foreach(UnityAction call in calls.ToArray()) {
				call();
			}
		}
	}

	public class UnityEvent<T0> {
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) {
			calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call) {
			calls.RemoveAll(c => c.Equals(call));
		}

		public void Invoke(T0 arg0) {
			foreach(UnityAction<T0> call in calls.ToArray()) {
				call(arg0);
			}
		}
	}
}

namespace UnityEngine.UI {

	public struct SpriteState {
		public Sprite disabledSprite;
	}

	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class RawImage : Graphic {
		public Texture texture;
	}

	public class Shadow : MonoBehaviour {
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;
		public SpriteState spriteState;
		[SerializeField]
		Image m_Image;

		// The target image; a Selectable without one uses (or gets) an Image on its own object.
		public Image image {
			get {
				if(!m_Image) {
					// Unity's Selectable.image returns null when its target graphic is not an
					// Image, instead of finding or adding one.
					m_Image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
				}
				return m_Image;
			}
			set { m_Image = value; }
		}
	}

	public class Button : Selectable {
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		public class ButtonClickedEvent : UnityEvent {
		}
	}

	public class Slider : Selectable {
		[SerializeField]
		float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

		public float value {
			get { return m_Value; }
			set {
				// Always clamps to 0..1; Unity clamps to the slider's minValue and maxValue, which
				// default to 0 and 1.
				float v = Mathf.Clamp01(value);
				if(v != m_Value) {
					m_Value = v;
					m_OnValueChanged.Invoke(v);
				}
			}
		}

		public class SliderEvent : UnityEvent<float> {
		}
	}

	public class InputField : Selectable {
		public string text = "";
	}
}
