/*
 * Three enums of named numeric codes: ParameterCode is byte-backed, while ErrorCode and
 * DisconnectionReasonCode use the default int. No member has an explicit number except an alias,
 * so values count up from zero in declaration order, and inserting or reordering a member shifts
 * every later number.
 */
namespace NetworkBase
{
  public enum ParameterCode : byte
  {
    UserID,
    UserName,
    ListenerID,
    DeviceId,
    CurrentPlayers,
    MaxPlayers,
    RoomTrackName,
    RoomPassword,
    RoomName,
    RoomId,
    MapsPool,
    TransformData,
    ListenerData,
    UserList,
    AbilityType,
    AbilityData,
    PlayerTrackLenght,
    PlayersNextAbility,
    PlayersDisqalification,
    ObstacleInteractData,
    Echo,
    Token,
    TransactionToken,
    ModelID,
    RushTimeSeconds,
    ChatMessage,
    MessageID,
    FinalCoundownSeconds,
    RoomLeaderboard,
    CommonLeaderboard,
    FriendsLeaderboard,
    FacebookID,
    UserScores,
    Coins,
    FriendsList,
    SerializedPurchaseData,
    Consumable,
    SKU,
    PurchaseType,
    Price,
    IsBot,
    /// <summary>
    /// PurchaseValue is an alias, not a new code: it equals SerializedPurchaseData (35), so the two
    /// names compare equal.
    /// </summary>
    PurchaseValue = SerializedPurchaseData,
  }

  public enum ErrorCode
  {
    None,
    ClientIsNotExistOnServerSide,
    RoomIsNotExistOrWasDispiosed,
    DisconnectedByGameTimeout,
    DisconnectedByIdleTimeout,
    Disconnected, ConnectivityError, CHECKPOINT_IS_ALREADY_ACTIVE, ROOM_IS_CLOSED, GAME_ALREADY_STARTED, GAME_ALREADY_FINISHED, UNDEFINED_ERROR,
  }

  public enum DisconnectionReasonCode
  {
    None,
    TimeOut,
  }
}
