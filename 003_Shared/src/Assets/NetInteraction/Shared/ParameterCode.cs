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
    Key = MessageID, DeviceID = DeviceId, AvatarID = ModelID, AvatarId = ModelID, Map = RoomTrackName, Id = UserID, MemberId = UserID, TargetID = UserID,
    AbilityListener = ListenerID, TransformView = TransformData, Data = TransformData, AbilityParameters = AbilityData, ActiveAbilities = AbilityData,
    StartRushTime = RushTimeSeconds, Message = ChatMessage, Obstacle = ObstacleInteractData, DisqualifiedPlayer = PlayersDisqalification,
    FinalCountdownTime = FinalCoundownSeconds, Distance = PlayerTrackLenght, FriendsFacebookIds = FriendsList, RewardValue = Coins,
    PurchaseValue = SerializedPurchaseData, UserData = UserName,
  }

  public enum ErrorCode
  {
    None,
    ClientIsNotExistOnServerSide,
    RoomIsNotExistOrWasDispiosed,
    DisconnectedByGameTimeout,
    DisconnectedByIdleTimeout,
    Disconnected, ConnectivityError, CHECKPOINT_IS_ALREADY_ACTIVE, ROOM_IS_CLOSED, GAME_ALREADY_STARTED, GAME_ALREADY_FINISHED, UNDEFINED_ERROR,
    YouAreNotExistOnServer = ClientIsNotExistOnServerSide, NoExistingRoomsForThisMap = RoomIsNotExistOrWasDispiosed,
    DisconnectedByGameTimeOut = DisconnectedByGameTimeout, DisconnectedByIdleTimeOut = DisconnectedByIdleTimeout,
  }

  public enum DisconnectionReasonCode
  {
    None,
    TimeOut,
  }
}
