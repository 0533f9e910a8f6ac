/// <summary>
/// Purchase offers: each has a price and the food types with amounts it adds.
/// </summary>
public class InAppPurchaseComponent {
	
	public InAppPurchaseInfo[] inAppPurchaseInfo;
	
}

public class InAppPurchaseInfo{
	
	public float purchasePrice;
	public InAppPurchaseInfoValue[] inAppPurchaseInfoValue;
	
}

public class InAppPurchaseInfoValue{
	
	public FoodType foodType;
	public int addValue;
}
