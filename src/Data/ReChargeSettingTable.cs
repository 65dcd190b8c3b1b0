using System.Collections.Generic;

/// <summary>
/// Free coffee-bean top-ups taken offline, waiting for SHOP_RECHARGE.
/// </summary>
public class ReChargeSettingTable
{
	public List<Network.Common.ReChargeParameter> reCharge = new List<Network.Common.ReChargeParameter>();
}
