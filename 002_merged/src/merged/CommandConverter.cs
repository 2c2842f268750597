/*
 * CommandConverter binds to a BitmapToken, builds a message about one application and shows it,
 * then reacts to the MenuLoader value the token reports back. PublishResource must be called
 * before JoinCommand, because it stores the token and sets the token's action to DisposeOutline.
 * JoinCommand reads a choice number from AssistantType.fkt(), picks a message tail and a hyperlink
 * flag for that choice, and passes them with values from AssistantType to SearchTextFile on the
 * token. DisposeOutline then runs one branch for each MenuLoader value. Each branch records an
 * event through EditorOptions.Tracker, and most also call an AssistantType step.
 */
using QueueAttribute = norbera.services.QueueAttribute;
namespace merged
{
    /// <summary>
    /// Клас команд списка приложений. Например, переименование, удаление и т.д.
    /// </summary>
    public sealed class CommandConverter
    {
        #region Поля

        /// <summary>
        /// Holds the token that PublishResource stores, and JoinCommand and DisposeOutline both use
        /// it, so it stays null until PublishResource runs.
        /// </summary>
        BitmapToken urlInitialized;

        #endregion

        #region Методы
        public void PublishResource(BitmapToken e)
        {
            this.urlInitialized = e;
            // Sends every MenuLoader value the token reports to DisposeOutline, and it replaces
            // any action the token already had.
            this.urlInitialized.action = new System.Action<MenuLoader>(DisposeOutline);
        }

        public void JoinCommand()
        {
            EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22417), MemoryDesigner.PublishResource(22428));

            int choice = AssistantType.fkt();

            bool metricDefinitions = AssistantType.eig.ekm.Count > 1 && choice == 2;

            string appName = AssistantType.ConnectLine(choice);
            string type = AssistantType.eig.syncObjectToken;

            string message = MemoryDesigner.PublishResource(34741) + appName + MemoryDesigner.PublishResource(34802);
            bool hyperLinkEnabled = false;

            // Choices 2 and 3 add a fixed resource text. Choices 4, 5 and 6 format a template
            // whose first two arguments are 2, 6 or 20 and appName, so choice 5 calls
            // string.Format(template, 6, appName). Any other value, such as 0, 1 or 7, falls to
            // the last branch, and only choice 6 clears the hyperlink flag.
            if (choice == 2)
            {
                message += MemoryDesigner.PublishResource(34851);
                hyperLinkEnabled = true;
            }
            else if (choice == 3)
            {
                message += MemoryDesigner.PublishResource(35215);
                hyperLinkEnabled = true;
            }
            else if (choice == 4)
            {
                message += string.Format(MemoryDesigner.PublishResource(35334), 2, appName);
                hyperLinkEnabled = true;
            }
            else if (choice == 5)
            {
                message += string.Format(MemoryDesigner.PublishResource(35724), 6, appName);
                hyperLinkEnabled = true;
            }
            else if (choice == 6) /* уже отправлено */
            {
                message += string.Format(MemoryDesigner.PublishResource(36082), 20, appName);
                hyperLinkEnabled = false;
            }
            else
            {
                hyperLinkEnabled = true;
                message += $@"{MemoryDesigner.PublishResource(36392)}";
            }

            // Uses the stored token, so it needs PublishResource to have run first. It passes the
            // message, the chosen flag and appName along with values taken from AssistantType and
            // EditorOptions.
            urlInitialized.SearchTextFile(message, AssistantType.eig.fontAvailable, appName, hyperLinkEnabled, AssistantType.fkw(),
                AssistantType.eig.idAvailable, EditorOptions.AppIcon, AssistantType.flg(), AssistantType.IncreaseServer());
        }

        private void DisposeOutline(MenuLoader t)
        {
            // Only the five listed MenuLoader values do anything, and any other value leaves the
            // method without logging.
            switch (t)
            {
                case MenuLoader.urlInitialized:
                    EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22428), MemoryDesigner.PublishResource(36519));
                    AssistantType.eig.ekl.BuildDisk();
                    break;
                case MenuLoader.userDataHandle:
                    {
                        // The closing steps run only when SearchToolbar returns 0. The token is
                        // closed last, after ExtractDeployment and BuildControl.
                        if (EditorOptions.ShowMessageView(new ActivityQueue() { userDataHandle = MemoryDesigner.PublishResource(36542), idHandle = AssistantType.eig.ekr ? MemoryDesigner.PublishResource(36682) : MemoryDesigner.PublishResource(36563), managerAvailable = ActivityQueue.AddDomain(MemoryDesigner.PublishResource(36818), MemoryDesigner.PublishResource(36827)), childOutput = QueueAttribute.managerAvailable}) == 0)
                        {
                            EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22428), MemoryDesigner.PublishResource(36834));
                            AssistantType.ExtractDeployment();
                            AssistantType.BuildControl();
                            urlInitialized.Close();
                        }
                    }
                    break;
                case MenuLoader.childOutput:
                    EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22428), MemoryDesigner.PublishResource(36867));
                    AssistantType.SavePage();
                    break;
                case MenuLoader.idHandle:
                    EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22428), MemoryDesigner.PublishResource(36886));
                    // When fkv() returns true, fkz gets a resource string. Otherwise the value
                    // from urlPurchase.get_FormatMenuItem() goes to
                    // ControlDictionary.QuoteBookmark.
                    if (AssistantType.fkv() == true)
                        AssistantType.fkz(MemoryDesigner.PublishResource(36913));
                    else
                        ControlDictionary.QuoteBookmark(AssistantType.urlPurchase.get_FormatMenuItem());
                    break;
                case MenuLoader.managerAvailable:
                    // This branch calls CheckPage instead of ConnectLine and makes no
                    // AssistantType call.
                    EditorOptions.Tracker.CheckPage(MemoryDesigner.PublishResource(22428));
                    break;
            }
        }

        #endregion
    }
}
