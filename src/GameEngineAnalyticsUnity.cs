/*
 * A singleton subclass that declares no members beyond its base.
 */
using UnityEngine;

public class GameEngineAnalyticsUnity : GameEngineSingleton<GameEngineAnalyticsUnity>
{
}
