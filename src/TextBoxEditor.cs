/*
 * Manages one rich-text editing window shared by every text box, because the window GameObject and
 * its Inspector are static. Opening it for one box destroys a window held by another box and
 * rebuilds it under the new one. Each instance serves one TextBoxControl and keeps that box's own
 * extension items, which go into the window as clones on each activation. Edits made in the window
 * come back through OnTextChanged into the box's Text.
 */
using System;
using System.Collections.Generic;
using RichTextControl;
using RichTextControl.NewEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TextEditor = OwnBuilt.UI.TextEditor;

namespace TextBoxControl
{
    public class TextBoxEditor
    {
        private const string PrefabPath = "GUIFactory/Controls/Inspector/RichTextEditor";

        private static GameObject _editor;

        private readonly TextBoxControl _textBox;

        /// <summary>
        /// AddExtendItem skips an instance already present, and RemoveExtendItem removes the first
        /// item with a matching name.
        /// </summary>
        private readonly List<TextEditor.TextEditorExtendItem> _extendItems = new();

        public static RichTextEditorInspector Inspector { get; private set; }

        public TextBoxEditor(TextBoxControl textBox)
        {
            if (textBox == null) throw new ArgumentNullException(nameof(textBox));
            _textBox = textBox;
        }

        public void SetActive(bool active)
        {
            // The window is built on first activation, and rebuilt when another text box holds it;
            // CreateEditor stores it in _editor.
            if (_editor == null || (active && _editor.transform.parent != _textBox.transform))
            {
                var editor = CreateEditor();
                editor.transform.SetParent(_textBox.transform, false);
                InitEditor(editor);
            }

            // When there is no window and active is false, this does nothing.
            _editor?.SetActive(active);

            if (active)
            {
                foreach (var item in _extendItems)
                {
                    // Items go in as clones on every activation, followed by a single refresh.
                    Inspector.TextEditor.AddExtendItem(item.Clone());
                }

                Inspector.TextEditor.RefreshExtendItem();
            }
        }

        public void UpdateUi()
        {
            // Unity's bool check also treats a destroyed window as absent.
            if (_editor && _editor.activeSelf)
                Inspector?.Update();
        }

        public void AddExtendItem(TextEditor.TextEditorExtendItem extendItem)
        {
            if (_extendItems.Contains(extendItem)) return;
            _extendItems.Add(extendItem);
        }

        public void RemoveExtendItem(string itemName)
        {
            var item = _extendItems.Find(i => i.Name == itemName);
            if (item == null) return;
            _extendItems.Remove(item);
        }

        private void InitEditor(GameObject editor)
        {
            // Each new window gets a fresh Inspector built around this box's RichTextControl.
            Inspector = new RichTextEditorInspector(_textBox.RichTextControl, editor);

            Inspector.SetUp();
            Inspector.OnTextChanged = OnTextChanged;

            if (Inspector.InputField != null)
                EventSystem.current.SetSelectedGameObject(Inspector.InputField.gameObject);

            // The prefab must contain this path to its close button.
            var close = editor.transform.Find("TextEditor/TitlePanel/CloseButton")
                .GetComponent<Button>();
            close.onClick.AddListener(CloseEditor);
        }

        private GameObject CreateEditor()
        {
            // Destroys any existing window first, so at most one exists at a time.
            CloseEditor();
            var obj = Resources.Load(PrefabPath);
            _editor = UnityEngine.Object.Instantiate(obj) as GameObject;
            return _editor;
        }

        private static void CloseEditor()
        {
            if (_editor != null)
                UnityEngine.Object.DestroyImmediate(_editor);

            _editor = null;
            Inspector = null;
        }

        private void OnTextChanged(string text)
        {
            _textBox.Text = text;
        }
    }
}
