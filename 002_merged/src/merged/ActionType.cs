/*
 * Creates ActionType option objects in three ways. Two factories start from an empty instance and
 * let OptionsHelper fill it from a ContextStack or a DeviceManager. The third sets the name and
 * server URI directly.
 */
namespace merged
{
    public sealed class ActionType : OptionsHelper {
        public ActionType() {
        }

        internal static ActionType RebuildBuilder(ContextStack options) {
            var release = new ActionType();
            OptionsHelper.GenerateComponent(release, options);
            return release;
        }

        internal static ActionType DeployProcess(DeviceManager project)
        {
            var release = new ActionType();
            OptionsHelper.CloseComponent(release, project);
            return release;
        }

        /// <summary>
        /// The name is stored in userDataHandle and the server URI in urlInitialized. No other
        /// fields are set here.
        /// </summary>
        public static ActionType DeleteBuilder(string name, string serverUri) {
            return new ActionType {
                urlInitialized = serverUri,
                userDataHandle = name
            };
        }
    }
}
