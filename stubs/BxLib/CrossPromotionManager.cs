// Stand-in for BxLib's cross-promotion manager; not the real library. It never shows a
// promotion bubble, so it is never in bubble mode.
namespace BxLib.BxAds.CrossPromotion
{
    public class CrossPromotionManager
    {
        private static CrossPromotionManager instance;

        public bool isInBubbleMode = false;

        public static CrossPromotionManager GetInstance()
        {
            if (instance == null)
                instance = new CrossPromotionManager();
            return instance;
        }

        public void ExitBubbleMode()
        {
            isInBubbleMode = false;
        }
    }
}
