/*
 * PropertyAttribute subclass with no members, so it carries no data of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

}
