/*
 * Lists the text box in the control catalog as a fundamental control, under the same tag the
 * factory uses, with the "Text" thumbnail.
 */
using Autofac;
using Common;
using UnityEngine;

namespace TextBoxControl
{
    [ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Fundamental)]
    [Register(typeof(IControlInfo), instanceKey: Tag)]
    internal class TextBoxInfo : IControlInfo
    {
        public const string Tag = "TextBoxControl";

        public string Type => Tag;

        public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("Text");

        public string Tooltip => "文本区域";

        public string ControlName => "文本区域";
    }
}
