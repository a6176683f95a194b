namespace ExitGames.Client.Photon
{
    /// <summary>Used on Photon Servers for the Users of a room/game.</summary>
    public class ActorProperties
    {
        /// <summary>
        /// These are one-byte property keys counting down from 255. Each key must stay unique.
        /// </summary>
        public const byte PlayerName = 255; // string

        public const byte IsInactive = 254; // bool
        public const byte UserId = 253; // string
    }
}
