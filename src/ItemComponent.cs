/// <summary>
/// Per-item named records of three limit and three effect values.
/// </summary>
public class ItemValueData{

	public ItemOwnValues[] values;
}

public class ItemOwnValues{
	
	public string name;
	public float limitA;
	public float limitB;
	public float limitC;
	public float effA;
	public float effB;
	public float effC;
}
