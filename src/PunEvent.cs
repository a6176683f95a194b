/// <summary>
/// Event codes used internally by PUN.
/// </summary>
internal class PunEvent
{
    /// <summary>
    /// Codes run in sequence from 200 to 211; a new internal event needs a byte that is not already
    /// used here.
    /// </summary>
    public const byte RPC = 200;
    public const byte SendSerialize = 201;
    public const byte Instantiation = 202;
    public const byte CloseConnection = 203;
    public const byte Destroy = 204;
    public const byte RemoveCachedRPCs = 205;
    /// <summary>
    /// Has its own code, separate from SendSerialize, so receivers can tell reliable serialization
    /// events apart by code alone.
    /// </summary>
    public const byte SendSerializeReliable = 206;
    public const byte DestroyPlayer = 207;
    public const byte AssignMaster = 208;
    public const byte OwnershipRequest = 209;
    public const byte OwnershipTransfer = 210;
    public const byte VacantViewIds = 211;
}
