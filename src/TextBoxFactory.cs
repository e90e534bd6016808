/*
 * Builds text box controls under the "TextBoxControl" key. Create makes a template GameObject with
 * TextBoxCreator and passes it to Mount. Mount adds and initializes the TextBoxControl, then
 * mounts the template's "Text" and "Scrollbar" children through the RichTextControl and
 * UnityScrollBar factories resolved from the container. Mounting must finish before the control's
 * Start, which relies on both children.
 */
using System;
using Autofac;
using Common._3dpControl;
using OwnBuilt.UI;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;
using UnityEngine.UI;
using UnityScrollbar;

namespace TextBoxControl
{
    [Register(typeof(IControlFactory), instanceKey: "TextBoxControl")]
    internal class TextBoxFactory : IControlFactory
    {
        private readonly IResources _resources;

        public TextBoxFactory(IResources resources)
        {
            _resources = resources;
        }

        public IControl Create()
        {
            TextBoxCreator creator = new();
            var template = creator.Create();

            return Mount(template);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
                throw new ArgumentNullException(nameof(controlTemplate));

            var textBox = controlTemplate.AddComponentAndInitialize<TextBoxControl>();

            // The template must have children named "Text" and "Scrollbar".
            var richTextTmpl = textBox.transform.Find("Text").gameObject;
            textBox.RichTextControl = MountRichText(richTextTmpl);

            var scrollbarTmpl = textBox.transform.Find("Scrollbar").gameObject;
            // The same child serves both as the input field's Unity Scrollbar and as a mounted
            // UnityScrollBar control.
            textBox.VerticalScrollbar = scrollbarTmpl.GetComponent<Scrollbar>();
            textBox.Scrollbar = MountScrollbar(scrollbarTmpl);

            return textBox;
        }

        private RichTextControl.RichTextControl MountRichText(GameObject root)
        {
            IContainer container = DependencyInjection.Container;

            var factory = container.ResolveKeyed<IControlFactory>("RichTextControl");
            // A null factory raises NotFoundComponentException.
            if (factory == null)
                throw new NotFoundComponentException("factory");

            // The result is null if the mounted control is not a RichTextControl.
            return factory.Mount(root) as RichTextControl.RichTextControl;
        }

        private UnityScrollBar MountScrollbar(GameObject root)
        {
            IContainer container = DependencyInjection.Container;

            var factory = container.ResolveKeyed<IControlFactory>("UnityScrollBar");
            if (factory == null)
                throw new NotFoundComponentException("factory");

            return factory.Mount(root) as UnityScrollBar;
        }
    }
}
