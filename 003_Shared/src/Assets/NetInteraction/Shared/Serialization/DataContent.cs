/*
 * Byte-backed flags for data content, message type and serialization format, plus an int-backed
 * PurchaseType. Values count up from zero in declaration order unless aliased.
 */
namespace NetworkBase.Serialization
{
  public enum DataContentFlag : byte
  {
    None,
    Connect,
    Disconnect,
    Login,
    LogOut,
    CreateOrJoinRoom,
    RoomIsReady,
    JoinTheRoom,
    FindFreeRoom,
    JoinRandomRoom,
    LeaveRoom,
    GetRoomsList,
    Echo,
    UserData,
    UserImmortality,
    AbilityStartEvent,
    AbilityActionEvent,
    AbilityEndEvent,
    ObstacleInteractEvent,
    PlayersDisqalificationEvent,
    UserHitCheckPoint,
    StartRushTime,
    StopRushTime,
    ChatMessage,
    Finish,
    CreateRoom,
    MessageReceived,
    StartFinalCountdown,
    EndFinalCountdown,
    EndOfGame,

    AttachFacebookID,
    DetachFacebookID,
    ResetAccount,
    RefreshUserData,
    RefreshNonConsumablePurchases,
    RefreshConsumablePurchasedItems,
    CommonLeaderboard,
    FriendsLeaderboard,
    PurchaseBegin,
    PurchaseEnd,
    StartTransactionPause,
    BotRunMap,
    AddSkin,
    AddCoins,
    ServerRejectTransaction,
    /// <summary>
    /// These names are aliases: BeginPurchase and InitPurchase equal PurchaseBegin (38),
    /// EndPurchase equals PurchaseEnd (39), and TransactionPauseStarted equals
    /// StartTransactionPause (40).
    /// </summary>
    BeginPurchase = PurchaseBegin, InitPurchase = PurchaseBegin, EndPurchase = PurchaseEnd, TransactionPauseStarted = StartTransactionPause,
  }

  public enum MessageTypeFlag : byte
  {
    None,
    Data,
    Event,
    Warning,
    Error,
    Service,
  }

  /// <summary>
  /// BinaryFormatter is 0, so a default DataSerializationFlag reads as BinaryFormatter.
  /// </summary>
  public enum DataSerializationFlag : byte
  {
    BinaryFormatter,
    JSON,
  }

  public enum PurchaseType
  {
    BuyConsumable,
    BuyNonConsumable,
    Refill,
    /// <summary>
    /// NonConsumable is an alias equal to BuyNonConsumable (1).
    /// </summary>
    NonConsumable = BuyNonConsumable,
  }
}
