using RichText.InputField;
using UnityEngine;
using UnityEngine.UI;

namespace TextBoxControl
{
    /// <summary>
    /// Builds the template that TextBoxFactory.Mount expects: a root with a ContentSizeFitter and a
    /// RichInputField, and children "Text" and "Scrollbar".
    /// </summary>
    internal class TextBoxCreator
    {
        public GameObject Create()
        {
            var root = new GameObject("TextBox", typeof(ContentSizeFitter), typeof(RichInputField));
            // Off, to match ContentMode.None.
            root.GetComponent<ContentSizeFitter>().enabled = false;
            new GameObject("Text").transform.SetParent(root.transform, false);
            new GameObject("Scrollbar", typeof(Scrollbar)).transform.SetParent(root.transform, false);
            return root;
        }
    }
}
