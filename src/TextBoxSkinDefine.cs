namespace TextBoxControl
{
    /// <summary>
    /// The skin images of a text box's panel, by id.
    /// </summary>
    public class TextBoxSkinDefine
    {
        public string PanelNormal { get; set; }

        public string PanelPressed { get; set; }

        public string PanelDisabled { get; set; }
    }
}
