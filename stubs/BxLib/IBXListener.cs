// Stand-in for BxLib's ad listener interface (BxLib.BxAds.IBXListener); not the real library.
// BxAds calls these when an ad it was asked to show has closed.
namespace BxLib.BxAds
{
    public interface IBXListener
    {
        void onAdLoadClosed();
        void onAdWinClosed();
        void onAdLoseClosed();
        void onAdExitClosed();
        void onAdRewardedClosed();
    }
}
