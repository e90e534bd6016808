/*
 * Skin suite for TextBoxControl. Applying it registers a selectable skin with panel images from
 * TextBoxSkinDefine, plus a scrollbar skin for the vertical scrollbar.
 */
using Autofac;
using OwnBuilt.UI;
using UICommon._3dpControl;
using UICommon._3dpControl.ControlTransition;
using UnityEngine;
using UnityScrollbar;

namespace TextBoxControl
{
    [Register(typeof(SkinSuiteBase), typeof(TextBoxControl))]
    public class TextBoxSkinSuite : SkinSuiteBase
    {
        public override string DefaultIdentifier { get; set; } = "7aa9341e-91b8-4dbc-8afa-92b0f0740f41";

        public TextBoxSkinDefine TextBoxSkinDefine { get; set; } = new();

        protected override void OnApply(GameObject target)
        {
            var textBox = target.GetComponent<TextBoxControl>();

            // Needs the ControlSelectable created in OnAwake; the panel's normal image is used for
            // the Highlight state.
            RegisterAsSkin(target, new SelectableSkinSuite(textBox.ControlSelectable)
            {
                DefaultIdentifier = DefaultIdentifier,
                Highlight = TextBoxSkinDefine.PanelNormal,
                Pressed = TextBoxSkinDefine.PanelPressed,
                Disable = TextBoxSkinDefine.PanelDisabled,
            });

            // VerticalScrollbar must already be assigned by TextBoxFactory.Mount.
            RegisterAsSkin(textBox.VerticalScrollbar.gameObject, new UnityScrollBarSkinSuite());
        }
    }
}
