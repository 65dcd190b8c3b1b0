using System.Collections.Generic;

/// <summary>
/// The coupon codes already used on this device; CouponCodePopup refuses them without asking the
/// server.
/// </summary>
public class CouponcodeDataSettingTable
{
	public List<string> serial_no = new List<string>();
}
