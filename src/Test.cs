using UnityEngine;

/// <summary>
/// TEST: string to object mapping
/// </summary>
public class Test {
	public string key1;
	public string key2;
}
