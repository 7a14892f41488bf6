/*
 * Declares the ad-slot identifiers, the placement positions and the interface a caller implements
 * to supply an ad priority list and a Facebook toggle.
 */
using System.Collections.Generic;

namespace CommonSdk
{
    public enum CommonAdType
    {
        fb_inter1,
        fb_inter2,
        fb_inter3,
        admob_inter1,
        admob_inter2,
        admob_inter3,
        fb_rewarded1,
        fb_rewarded2,
        fb_rewarded3,
        admob_rewarded1,
        admob_rewarded2,
        admob_rewarded3,
        admob_banner1,
        admob_banner2,
        admob_banner3,
        fb_banner1,
        fb_banner2,
        fb_banner3,
        /// <summary>
        /// Last member, so its underlying value is 18 under default numbering.
        /// </summary>
        none
    }

    public interface CommonSdkPriorityInterface
    {
        List<string> GetPriorityList(string unitId, bool isUseDefaultConfig);
        bool isShowFB();
    }

    public enum PositionId
    {
        LEVEL_PASS,
        SWITCH,
        GAME_BOTTOM,
        GAME
    }
}
