/*
 * Makes a text box out of the RichInputField on the same GameObject. Most of its
 * inspector-labelled properties keep no state of their own and read or write the field directly,
 * so they work only after OnAwake has fetched it. A press on the field runs HookPointerDownFunc,
 * which opens the shared rich-text editor window through a lazily created TextBoxEditor. Update
 * refreshes that window every frame, and any runtime context change closes it. OnStart needs
 * RichTextControl and Scrollbar to be assigned already, which TextBoxFactory.Mount does. It
 * subscribes to runtime changes, and OnDestroy unsubscribes.
 */
using System;
using Autofac;
using Common;
using Common._3dpControl;
using Inspector.UI;
using Newtonsoft.Json;
using RichText.InputField;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UICommon.Serialize;
using UnityEngine;
using UnityEngine.UI;
using UnityScrollbar;
using DefaultValueAttribute = System.ComponentModel.DefaultValueAttribute;

namespace TextBoxControl
{
    [DefaultValueClass]
    public class TextBoxControl : Common._3dpControl.Control
    {
        /// <summary>
        /// Wraps the input field for selection skinning; it is created in OnAwake and read by
        /// TextBoxSkinSuite.
        /// </summary>
        public ControlSelectable ControlSelectable { get; set; }

        /// <summary>
        /// TextBoxFactory.Mount assigns this from the "Text" child, and OnStart then marks it as an
        /// internal control.
        /// </summary>
        internal RichTextControl.RichTextControl RichTextControl;

        /// <summary>
        /// Mounted from the "Scrollbar" child; OnStart hides its SliderSize property from the
        /// inspector.
        /// </summary>
        public UnityScrollBar Scrollbar;
        private RichInputField _inputField;
        /// <summary>
        /// Backing value for Asterisk; once it is set to a non-empty string it holds a single
        /// character.
        /// </summary>
        private string _asterisk = "*";

        private TextBoxEditor _editor;

        /// <summary>
        /// The chosen mode; the Content setter derives the private Vertical and ContentSizeFit
        /// flags from it.
        /// </summary>
        private ContentMode _content = ContentMode.None;

        #region 属性

        [InspectorLabel("限制字符数(大于等于0)")]
        [HideIn_Inspector]
        public int CharacterLimit
        {
            get { return _inputField.CharacterLimit; }
            set
            {
                // Negative limits are raised to 0, so -5 is stored as 0.
                value = Mathf.Max(0, value);
                _inputField.CharacterLimit = value;
            }
        }

        [InspectorLabel("文本内容类型")]
        [HideIn_Inspector]
        public RichInputField.ContentType ContentType
        {
            get { return _inputField.contentType; }
            set { _inputField.contentType = value; }
        }

        [InspectorLabel("行模式（单行、多行）")]
        public RichInputField.LineType LineType
        {
            get { return _inputField.lineType; }
            set { _inputField.lineType = value; }
        }

        [InspectorLabel("键入方式（标准、密码等）")]
        public RichInputField.InputType InputType
        {
            get { return _inputField.inputType; }
            set { _inputField.inputType = value; }
        }

        [InspectorLabel("字符有效性验证")]
        public RichInputField.CharacterValidation CharacterValidation
        {
            get { return _inputField.characterValidation; }
            set { _inputField.characterValidation = value; }
        }

        [InspectorLabel("密码替代符")]
        [DefaultValue("*")]
        public string Asterisk
        {
            get { return _asterisk; }
            set
            {
                // Returns early when SetProperty returns false, which leaves AsteriskChar
                // untouched.
                if (!SetPropertyUtility.SetProperty(ref _asterisk, value)) return;

                // A null or empty string is stored, but AsteriskChar keeps its previous character.
                // A longer string is cut to its first character, so "#!" stores "#" and sets
                // AsteriskChar to '#'.
                if (string.IsNullOrEmpty(_asterisk)) return;
                _asterisk = _asterisk.Substring(0, 1);
                _inputField.AsteriskChar = _asterisk[0];
            }
        }

        [InspectorLabel("光标闪烁速率")]
        [Inspector.UI.Range(0f, 4f)]
        [DefaultValue(0.85f)]
        public float CaretBlinkRate
        {
            get => _inputField.CaretBlinkRate;
            set
            {
                // Clamped to the same 0 to 4 range as the Range attribute, so 5.2 becomes 4 and -1
                // becomes 0.
                value = Mathf.Clamp(value, 0, 4);
                _inputField.CaretBlinkRate = value;
            }
        }

        [InspectorLabel("光标厚度")]
        [DefaultValue(1)]
        public int CaretWidth
        {
            get { return _inputField.CaretWidth; }
            set { _inputField.CaretWidth = value; }
        }

        [InspectorLabel("自定义光标颜色")]
        public bool CustomCaretColor
        {
            get { return _inputField.CustomCaretColor; }
            set { _inputField.CustomCaretColor = value; }
        }

        [InspectorLabel("光标颜色")]
        [UIDefaultValue(typeof(Color), 0.19607843f, 0.19607843f, 0.19607843f, 1f)]
        public Color CaretColor
        {
            get { return _inputField.CaretColor; }
            set { _inputField.CaretColor = value; }
        }

        [InspectorLabel("框选颜色")]
        [UIDefaultValue(typeof(Color), 0.65882355f, 0.80784315f, 1f, 0.7529412f)]
        public Color SelectionColor
        {
            get { return _inputField.SelectionColor; }
            set { _inputField.SelectionColor = value; }
        }

        [InspectorLabel("隐藏手持设备键盘")]
        public bool HideMobileInput
        {
            get { return _inputField.HideMobileInput; }
            set { _inputField.HideMobileInput = value; }
        }

        [InspectorLabel("只读")]
        public bool ReadOnly
        {
            get { return _inputField.ReadOnly; }
            set { _inputField.ReadOnly = value; }
        }

        [InspectorLabel("内容模式")]
        public ContentMode Content
        {
            get { return _content; }
            set
            {
                // An unchanged mode returns early without rewriting the scrolling or fitting
                // flags.
                if (_content == value) return;

                _content = value;

                // The modes exclude each other. Vertical turns on vertical scrolling with fitting
                // off, Fit turns on the ContentSizeFitter with scrolling off, and None turns both
                // off.
                if (_content == ContentMode.Vertical)
                {
                    Vertical = true;
                    ContentSizeFit = false;
                }
                else if (_content == ContentMode.Fit)
                {
                    Vertical = false;
                    ContentSizeFit = true;
                }
                else
                {
                    Vertical = false;
                    ContentSizeFit = false;
                }
            }
        }

        /// <summary>
        /// Private and reached only through Content; an unchanged value skips the write.
        /// </summary>
        [InspectorLabel("开启垂直滚动条")]
        private bool Vertical
        {
            get { return _inputField.vertical; }
            set
            {
                if (_inputField.vertical == value) return;
                _inputField.vertical = value;
            }
        }

        [InspectorLabel("滚动条显示模式")]
        public RichInputField.ScrollbarVisibility VerticalScrollbarVisibility
        {
            get { return _inputField.verticalScrollbarVisibility; }
            set { _inputField.verticalScrollbarVisibility = value; }
        }

        /// <summary>
        /// Assigned by the factory from the "Scrollbar" child; the skin suite skins its GameObject.
        /// </summary>
        internal Scrollbar VerticalScrollbar
        {
            get { return _inputField.verticalScrollbar; }
            set { _inputField.verticalScrollbar = value; }
        }

        [InspectorLabel("内容自适应")]
        private bool ContentSizeFit
        {
            get { return _inputField.ContentSizeFitter.enabled; }
            set
            {
                if (_inputField.ContentSizeFitter.enabled == value) return;
                _inputField.ContentSizeFitter.enabled = value;
            }
        }

        [InspectorLabel("水平自适应模式")]
        public ContentSizeFitter.FitMode HorizontalFit
        {
            get { return _inputField.ContentSizeFitter.horizontalFit; }
            set
            {
                // Setting one axis resets the other to Unconstrained, so only one axis fits at a
                // time. Setting HorizontalFit to PreferredSize, for example, leaves VerticalFit
                // Unconstrained.
                _inputField.ContentSizeFitter.horizontalFit = value;
                _inputField.ContentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            }
        }

        [InspectorLabel("垂直自适应模式")]
        public ContentSizeFitter.FitMode VerticalFit
        {
            get { return _inputField.ContentSizeFitter.verticalFit; }
            set
            {
                // Mirrors HorizontalFit: the horizontal axis is reset to Unconstrained.
                _inputField.ContentSizeFitter.verticalFit = value;
                _inputField.ContentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            }
        }

        [InspectorLabel("文本")]
        public string Text
        {
            get { return _inputField.Text; }
            set { _inputField.Text = value; }
        }

        /// <summary>
        /// Kept out of JSON, and built on first access as one editor per text box.
        /// </summary>
        [JsonIgnore]
        public TextBoxEditor Editor
        {
            get
            {
                if (_editor == null)
                    _editor = new TextBoxEditor(this);
                return _editor;
            }
        }

        #endregion

        protected override void OnAwake()
        {
            base.OnAwake();

            // Every forwarding property dereferences this, so the RichInputField must be on this
            // GameObject.
            _inputField = GetComponent<RichInputField>();
            ControlSelectable = new ControlSelectable(_inputField);

            // The hook's bool result tells whether the editor window was opened.
            _inputField.HookPointerDownFunc = HookPointerDownFunc;
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Depends on Mount having assigned RichTextControl and Scrollbar before Start runs.
            RichTextControl.IsInternalControl = true;
            Scrollbar.HideInspectorProperty("SliderSize");

            IContainer container = DependencyInjection.Container;
            var runtime = container.Resolve<IRuntime>();
            // OnDestroy removes this same handler, so the runtime does not keep calling a
            // destroyed control.
            runtime.RuntimeContextChangedEvent += OnRuntimeModeChanged;
        }

        protected override void OnDestroy()
        {
            IContainer container = DependencyInjection.Container;
            var runtime = container.Resolve<IRuntime>();
            // Unsubscribes before base.OnDestroy tears down the component.
            runtime.RuntimeContextChangedEvent -= OnRuntimeModeChanged;

            base.OnDestroy();
        }

        public void Update()
        {
            // Runs every frame, but UpdateUi does nothing unless the editor window is active.
            Editor.UpdateUi();
        }

        private bool HookPointerDownFunc()
        {
            // Disabled and read-only boxes leave the editor closed and report false.
            if (!_inputField.interactable)
                return false;

            if (ReadOnly) return false;

            Editor.SetActive(true);
            return true;
        }

        private void OnRuntimeModeChanged(RuntimeMode mode)
        {
            // Any context change closes the window, whatever the new mode is.
            Editor.SetActive(false);
        }

        /// <summary>
        /// Selected through Content; see the Content setter for what each value switches.
        /// </summary>
        public enum ContentMode
        {
            None,
            Vertical,
            Fit,
        }
    }
}
