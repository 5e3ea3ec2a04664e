/*
 * Logs in as a guest. It reloads the stored guest account id and passes it as both the platform
 * user id and the access token to PlatFormService.gameLogin under the Guest platform code.
 */
namespace Pelteto
{
    public class GuestAccountService : MonoSingleton<GuestAccountService>
    {
        private string _guestAccountId;

        public override void Init()
        {
            DontDestroyOnLoad(this);
        }

        public void init()
        {
            _guestAccountId = Settings.getGuestAccountId();
        }

        public void reset()
        {
            logout();
        }

        public void logout()
        {
            _guestAccountId = string.Empty;
        }

        public void login()
        {
            PlatFormService.lockGui(true);
            // Reloads the id from Settings because logout blanks the in-memory copy.
            init();

            string platformUserId = _guestAccountId;
            string platformAccessToken = _guestAccountId;
            PlatFormService.gameLogin("apple_guest", Rs2AppInfo.PlatformCode.Guest, platformUserId, platformAccessToken);
        }
    }
}
