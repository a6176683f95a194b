/*
 * Class attribute carrying an optional name; the parameterless constructor stores an empty string.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : Attribute
{
    private string _name;
	
	public PrefabAttribute()
	{
		_name = string.Empty;
	}
	
	public PrefabAttribute(string name)
	{
		_name = name;
	}
	
    public string Name
    {
        get
        {
            return _name;
        }
    }
}
