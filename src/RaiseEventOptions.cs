using ExitGames.Client.Photon;


/// <summary>
/// Aggregates several less-often used options for operation RaiseEvent. See field descriptions for usage details.
/// </summary>
public class RaiseEventOptions
{
    /// <summary>
    /// The reference is readonly but its fields are not. Changing a field on Default changes it for
    /// every caller that passes Default.
    /// </summary>
    public readonly static RaiseEventOptions Default = new RaiseEventOptions();

    /// <summary>
    /// Defines if the server should simply send the event, put it in the cache or remove events that are like it.
    /// </summary>
    /// <remarks>
    /// Caching only works for Rooms.
    /// </remarks>
    public EventCaching CachingOption;

    /// <summary>
    /// The InterestGroup this event is sent to. Interest Management must be enabled in the room.
    /// </summary>
    /// <remarks>
    /// Default = 0 = sent to all.
    /// </remarks>
    public byte InterestGroup;

    /// <summary>
    /// Defines the target players who should receive the event, based on their ActorNumber (which is also their PlayerID).
    /// </summary>
    /// <remarks>
    /// Actors must be in the same room as the sender.
    /// You can set this array OR Receivers.
    /// 
    /// Default = null.
    /// </remarks>
    public int[] TargetActors;

    /// <summary>
    /// Defines the group of players who should receive the event.
    /// </summary>
    /// <remarks>
    /// Do not use this setting together with TargetActors.
    /// </remarks>
    public ReceiverGroup Receivers;

    /// <summary>
    /// SequenceChannel for ordering of events. Events on the same channel are processed in order.
    /// </summary>
    public byte SequenceChannel;

    /// <summary>
    /// Makes this event go through the WebHooks - or - skips sending it to that service.
    /// </summary>
    /// <remarks>
    /// Default = false.
    /// </remarks>
    public bool ForwardToWebhook;

    /// <summary>
    /// Internal use for PUN only
    /// </summary>
    public bool Encrypt;
}
