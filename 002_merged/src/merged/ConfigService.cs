using System;
using AppKit;

namespace merged
{
    /// <summary>
    /// Stand-in: a group of menu items (the main menu's file and extract menus are outlets of
    /// this type); hiding the group hides each of its items. Another version's menu group is
    /// ExpressExec/PresenterMenu.cs's AssistantDesigner, which is left out.
    /// </summary>
    public class ConfigService : NSMenu
    {
        public ConfigService() { }

        public ConfigService(IntPtr handle) : base(handle) { }

        public Dialog Configuration { get; set; }

        /// <summary>
        /// The name the group's actions report as their origin.
        /// </summary>
        public string OriginatorName { get; set; }

        public bool BlockActionsWhenNoSelection { get; set; }

        public void HideGroup(bool hidden)
        {
            foreach (var item in ItemArray())
            {
                item.Hidden = hidden;
            }
        }
    }
}
