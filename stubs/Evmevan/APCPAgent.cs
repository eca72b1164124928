// Stand-in for Evmevan's APCP cross-promotion agent: with no network its client does not start, no interstitial or "more games" is available (callbacks answer at once) and there is no deep link.
using System;

namespace Evmevan.APCP
{
    public class APCPAgent
    {
        public static APCPAgent Instance { get; private set; }

        public static void createInstanceIfNeeded()
        {
            Instance ??= new APCPAgent();
        }

        public void initClient(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public void showInterstitial(string placement, Action callback)
        {
            callback?.Invoke();
        }

        public void showMoreGame(Action callback)
        {
            callback?.Invoke();
        }

        public string getDeepLinkData()
        {
            return string.Empty;
        }

        public void removeDeepLinkData()
        {
        }
    }
}
