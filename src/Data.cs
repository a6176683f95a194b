using System;

/// <summary>
/// State message of the SDK (JSON), answered to a SendQueryStateID query.
/// </summary>
[Serializable]
public class Data
{
	public string id;
	public string state;
	public string timeInterval;
	public string act;
}
