using UnityEngine;

namespace MATSDK
{
    /// <summary>
    /// Explicit 0 and 1 fix the values; in MATAdGender, MALE and FEMALE follow UNKNOWN = 0 as 1 and
    /// 2.
    /// </summary>
    public enum MATBannerPosition
    {
        /**
         * A banner positioned in bottom center.
         */
        BOTTOM_CENTER = 0,
        /**
         * A banner positioned in top center.
         */
        TOP_CENTER    = 1,

    };

    /**
	 * Specifies Gender of User while receiving offers.
	 */
    public enum MATAdGender
    {
        /**
		 * Specifies unknown user.
		 */
        UNKNOWN = 0,
        /**
		 * Specifies male type user.
		 */
        MALE,
        /**
		 * Specifies female type user.
		 */
        FEMALE
    };
}
