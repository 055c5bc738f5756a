// Stand-in for the coupon plugin's CouponID (used as VelmeFen.Singleton<CouponID>): holds the
// player's coupon user id; a new local id is made on first read when none was restored from the save.
using System;

public class CouponID : VelmeFen.Singleton<CouponID>
{
    string userID;

    public string UserID
    {
        get
        {
            if (string.IsNullOrEmpty(userID))
                userID = Guid.NewGuid().ToString("N");
            return userID;
        }
        set
        {
            userID = value;
        }
    }
}
