// Stand-in for the designer's other controls that the text box builds on: the rich input field,
// the rich-text control with its editor window and inspector, the text editor and the scrollbar.
// Only the members the module calls, as plain working state.
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Common._3dpControl;
using OwnBuilt.UI;
using RichText.InputField;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RichText.InputField
{
    public class RichInputField : Selectable
    {
        public ContentType contentType;
        public LineType lineType;
        public InputType inputType;
        public CharacterValidation characterValidation;
        public ScrollbarVisibility verticalScrollbarVisibility;
        public Scrollbar verticalScrollbar;
        public bool vertical;
        public int CharacterLimit;
        public char AsteriskChar = '*';
        public float CaretBlinkRate = 0.85f;
        public int CaretWidth = 1;
        public bool CustomCaretColor;
        public Color CaretColor;
        public Color SelectionColor;
        public bool HideMobileInput;
        public bool ReadOnly;
        public string Text = "";

        /// <summary>Asked first on a pointer-down; true means the click was taken over.</summary>
        public Func<bool> HookPointerDownFunc;

        public ContentSizeFitter ContentSizeFitter => GetComponent<ContentSizeFitter>();

        public void OnPointerDown()
        {
            if (HookPointerDownFunc?.Invoke() != true)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public enum ContentType
        {
            Standard,
        }

        public enum LineType
        {
            SingleLine,
        }

        public enum InputType
        {
            Standard,
        }

        public enum CharacterValidation
        {
            None,
        }

        public enum ScrollbarVisibility
        {
            Permanent,
        }
    }
}

namespace RichTextControl
{
    public class RichTextControl : Control
    {
        public bool IsInternalControl { get; set; }
    }

    [Register(typeof(IControlFactory), instanceKey: "RichTextControl")]
    public class RichTextControlFactory : IControlFactory
    {
        public IControl Create() => Mount(new GameObject("Text"));

        public IControl Mount(GameObject controlTemplate) => controlTemplate.AddComponentAndInitialize<RichTextControl>();
    }
}

namespace RichTextControl.NewEditor
{
    /// <summary>Binds the editor window to the rich-text control of a text box.</summary>
    public class RichTextEditorInspector
    {
        private readonly RichTextControl _control;
        private readonly GameObject _window;
        private string _text;

        public RichTextEditorInspector(RichTextControl control, GameObject window)
        {
            _control = control;
            _window = window;
        }

        public TextEditor TextEditor { get; private set; }

        public RichInputField InputField { get; private set; }

        public Action<string> OnTextChanged { get; set; }

        /// <summary>Finds the window's parts and fills its input with the text box's text.</summary>
        public void SetUp()
        {
            TextEditor = _window.transform.Find("TextEditor").GetComponent<TextEditor>();
            InputField = _window.transform.Find("TextEditor/InputField").GetComponent<RichInputField>();
            InputField.Text = _text = _control.transform.parent.GetComponent<RichInputField>().Text;
        }

        public void Update()
        {
            if (InputField.Text == _text) return;
            _text = InputField.Text;
            OnTextChanged?.Invoke(_text);
        }

        /// <summary>Builds the editor window, the prefab behind its resource path.</summary>
        public static GameObject CreateWindow()
        {
            var window = new GameObject("RichTextEditor");
            var editor = new GameObject("TextEditor", typeof(TextEditor));
            var title = new GameObject("TitlePanel");
            editor.transform.SetParent(window.transform);
            title.transform.SetParent(editor.transform);
            new GameObject("CloseButton", typeof(Button)).transform.SetParent(title.transform);
            new GameObject("InputField", typeof(RichInputField)).transform.SetParent(editor.transform);
            return window;
        }
    }
}

namespace OwnBuilt.UI
{
    public class TextEditor : MonoBehaviour
    {
        private readonly List<TextEditorExtendItem> _items = new();

        /// <summary>The names of the extension items the editor shows.</summary>
        public string[] ShownItems { get; private set; } = Array.Empty<string>();

        public void AddExtendItem(TextEditorExtendItem item) => _items.Add(item);

        public void RefreshExtendItem() => ShownItems = _items.Select(i => i.Name).ToArray();

        public class TextEditorExtendItem
        {
            public TextEditorExtendItem(string name) => Name = name;

            public string Name { get; }

            public TextEditorExtendItem Clone() => (TextEditorExtendItem)MemberwiseClone();
        }
    }
}

namespace UnityScrollbar
{
    public class UnityScrollBar : Control
    {
    }

    [Register(typeof(IControlFactory), instanceKey: "UnityScrollBar")]
    public class UnityScrollBarFactory : IControlFactory
    {
        public IControl Create() => Mount(new GameObject("Scrollbar", typeof(Scrollbar)));

        public IControl Mount(GameObject controlTemplate) => controlTemplate.AddComponentAndInitialize<UnityScrollBar>();
    }

    public class UnityScrollBarSkinSuite : SkinSuiteBase
    {
        protected override void OnApply(GameObject target)
        {
        }
    }
}
