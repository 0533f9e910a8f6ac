/// <summary>
/// Gift tables: per level requirement, a gift count and typed, indexed entries.
/// </summary>
public class Gift{
	public GiftInfo[] giftInfo;
}

public class GiftInfo{
	public int levelReq;
	public int noOfGift;
	public GiftInfoValue[] giftInfoValue;
}

public class GiftInfoValue{
	public string type;
	public int index;
}
