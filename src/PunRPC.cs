/*
 * Empty attribute with no AttributeUsage, so it can mark any target.
 */
using System;

public class PunRPC : Attribute
{
}
