/*
 * Gives game code readable names for the byte keys of received data dictionaries. Each constant is
 * a NetworkBase ParameterCode member cast to byte, because DataHandler decodes objects into
 * dictionaries keyed by byte.
 */
using NetworkBase;

//Keys of the data the server sends, equal to the wire parameter codes.
public static class SerializationKeys
{
    public const byte USER_ID = (byte)ParameterCode.UserID;
    public const byte USER_NAME = (byte)ParameterCode.UserName;
    public const byte ROOM_PROPERTIES = (byte)ParameterCode.UserList;
    public const byte ENCRYPTION_KEY = (byte)ParameterCode.Token;
    public const byte VIEW_DATA = (byte)ParameterCode.ListenerData;
    public const byte LEADERBOARD_INDEX = (byte)ParameterCode.PlayerTrackLenght;
    public const byte ABILITY_TO_USER_INDEX = (byte)ParameterCode.PlayersNextAbility;
    public const byte ABILITY_TYPE_ID = (byte)ParameterCode.AbilityType;
    public const byte ABILITY_ID = (byte)ParameterCode.ListenerID;
    public const byte ABILITY_START_PARAMS = (byte)ParameterCode.TransformData;
    public const byte ABILITY_PARAMETERS = (byte)ParameterCode.AbilityData;
    public const byte CHAT_MESSAGE = (byte)ParameterCode.ChatMessage;
    public const byte OBSTACLE_DATA = (byte)ParameterCode.ObstacleInteractData;
    public const byte PLAYER_ID = (byte)ParameterCode.PlayersDisqalification;
    /// <summary>
    /// Same code as ABILITY_PARAMETERS, so both name one dictionary key and a message can carry
    /// only one of the two values.
    /// </summary>
    public const byte IMMORTALITY_TIME = (byte)ParameterCode.AbilityData;
    public const byte EVERYBODY_FINISHED_INFO_PLAYERS_ID = (byte)ParameterCode.RoomLeaderboard;

    /// <summary>
    /// Room keys are named in lowercase but work the same way as the constants above.
    /// </summary>
    public const byte maxPlayers = (byte)ParameterCode.MaxPlayers;
    public const byte mapName = (byte)ParameterCode.RoomTrackName;
    public const byte roomPassword = (byte)ParameterCode.RoomPassword;
    public const byte roomName = (byte)ParameterCode.RoomName;
    public const byte roomId = (byte)ParameterCode.RoomId;
}
