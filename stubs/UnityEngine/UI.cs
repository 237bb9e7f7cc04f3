// Stand-in for UnityEngine.UI (uGUI): graphics, selectables and the layout/effect components that the game's scripts use.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual bool raycastTarget { get; set; } = true;
		public virtual Material material { get; set; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		private string _text = "";

		public virtual string text { get { return _text; } set { _text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; } = FontStyle.Normal;
		public bool supportRichText { get; set; } = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		public void SetNativeSize()
		{
			if (sprite == null)
			{
				return;
			}
			rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color pressedColor { get; set; }

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = new Color(1f, 1f, 1f, 1f),
			pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
		};
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		/// <summary>
		/// Reads only this flag. Unity also returns false when a parent CanvasGroup blocks
		/// interaction.
		/// </summary>
		public virtual bool IsInteractable()
		{
			return interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		private ButtonClickedEvent _onClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
			{
				return;
			}
			onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		private bool _isOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value)
				{
					return;
				}
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private float _value;

		public float minValue { get; set; } = 0f;
		public float maxValue { get; set; } = 1f;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public virtual float value
		{
			get { return _value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (_value == v)
				{
					return;
				}
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		private float _horizontal;
		private float _vertical = 1f;

		/// <summary>
		/// Both positions only store the clamped value, and no content is moved, unlike Unity's
		/// ScrollRect.
		/// </summary>
		public float horizontalNormalizedPosition { get { return _horizontal; } set { _horizontal = Mathf.Clamp01(value); } }
		public float verticalNormalizedPosition { get { return _vertical; } set { _vertical = Mathf.Clamp01(value); } }
	}

	public class Dropdown : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		private int _value;
		private GameObject _dropdown;
		private GameObject _blocker;

		public RectTransform template { get; set; }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value
		{
			get { return _value; }
			set
			{
				// There is no options list here, so any int is stored unclamped and no caption is
				// refreshed, unlike Unity, which clamps to the option range.
				if (_value == value)
				{
					return;
				}
				_value = value;
				onValueChanged.Invoke(value);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Show();
		}

		public void Show()
		{
			if (!IsActive() || !IsInteractable() || _dropdown != null || template == null)
			{
				return;
			}
			// Only clones the template. Unity also fills the list with one item per option.
			_dropdown = Object.Instantiate(template.gameObject, transform);
			_dropdown.name = "Dropdown List";
			_dropdown.SetActive(true);
			Canvas listCanvas = _dropdown.GetComponent<Canvas>();
			if (listCanvas == null)
			{
				listCanvas = _dropdown.AddComponent<Canvas>();
			}
			listCanvas.overrideSorting = true;
			listCanvas.sortingOrder = 30000;
			Canvas root = GetComponentInParent<Canvas>();
			_blocker = CreateBlocker(root);
		}

		public void Hide()
		{
			if (_dropdown != null)
			{
				// The list is destroyed at once, while Unity fades it out before destroying it.
				DestroyDropdownList(_dropdown);
			}
			if (_blocker != null)
			{
				Object.Destroy(_blocker);
			}
			_dropdown = null;
			_blocker = null;
		}

		protected virtual GameObject CreateBlocker(Canvas rootCanvas)
		{
			GameObject blocker = new GameObject("Blocker");
			blocker.transform.SetParent(rootCanvas != null ? rootCanvas.transform : transform.parent, false);
			Canvas blockerCanvas = blocker.AddComponent<Canvas>();
			blockerCanvas.overrideSorting = true;
			blockerCanvas.sortingOrder = 29999;
			blocker.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
			blocker.AddComponent<Button>().onClick.AddListener(Hide);
			return blocker;
		}

		protected virtual void DestroyDropdownList(GameObject dropdownList)
		{
			Object.Destroy(dropdownList);
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	// Places the active children one after another each frame, from the group's origin.
	public abstract class LayoutGroup : UIBehaviour
	{
		protected abstract Vector3 Place(int index, RectTransform child);

		void LateUpdate()
		{
			int i = 0;
			foreach (Transform c in transform)
			{
				if (c.gameObject.activeSelf && c is RectTransform rt)
				{
					rt.localPosition = Place(i++, rt);
				}
			}
		}
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 spacing { get; set; } = Vector2.zero;
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public int constraintCount { get; set; } = 3;

		protected override Vector3 Place(int index, RectTransform child)
		{
			child.sizeDelta = cellSize;
			return new Vector3(index % constraintCount * (cellSize.x + spacing.x), -(index / constraintCount) * (cellSize.y + spacing.y), 0f);
		}
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
		float next;

		/// <summary>
		/// Stacks children downward by their own heights, with none of the padding, alignment or
		/// child sizing that Unity applies.
		/// </summary>
		protected override Vector3 Place(int index, RectTransform child)
		{
			if (index == 0) next = 0f;
			float y = next;
			next -= child.sizeDelta.y + spacing;
			return new Vector3(0f, y, 0f);
		}
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
		float next;

		protected override Vector3 Place(int index, RectTransform child)
		{
			if (index == 0) next = 0f;
			float x = next;
			next += child.sizeDelta.x + spacing;
			return new Vector3(x, 0f, 0f);
		}
	}

	/// <summary>
	/// Clips nothing here, unlike Unity's RectMask2D.
	/// </summary>
	public class RectMask2D : UIBehaviour
	{
	}

	public class Outline : UIBehaviour
	{
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
	}
}
