/*
 * A serializable class with no fields, so instances carry no data.
 */
using System;

[Serializable]
public class GameConfiguration
{
}
