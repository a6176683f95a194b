/*
 * A ScrollRect subclass that adds no members.
 */
using UnityEngine.UI;

public class GameEngineScrollView : ScrollRect {
}
