/*
 * Keeps controls under string keys in a Hashtable, so panels can be looked up and removed by name.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Controls; 

namespace Game.Panels
{
    public class GamePanelContainer
    {
        Hashtable panels;

        public GamePanelContainer()
        {
            panels = new Hashtable();
        }

        public void AddPanel(string key,Control panel)
        {
            // The same control cannot be stored under two keys, and ContainsValue scans every
            // entry to check this. A repeated key instead makes Hashtable.Add throw
            // ArgumentException.
            if( panels.ContainsValue(panel))
            {
                throw new Exception("Panel już dodany!");
            }

            panels.Add(key,panel);
            
        }

        public Control GetPanelByKey(string key)
        {
            // A missing key returns null rather than throwing.
            return (Control) panels[key];
        }

        public void RemovePanel(string key)
        {
            
            // Removing a key that is not there does nothing.
            panels.Remove(key);
        }
    }
}
