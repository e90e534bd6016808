/*
 * Declares the TextBox module as not on demand; initializing it only writes a log line.
 */
using Common;
using Tomato.Modularity;
using UnityEngine;

namespace TextBoxControl
{
    [Module(ModuleName = "TextBox", OnDemand = false)]
    internal class TextBoxModule : IModule
    {
        public void Initialize(object parameter)
        {
            Debug.Log("Module <TextBox> Initialize");
        }
    }
}
