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
    Service_Connect = Connect, Service_Disconnect = Disconnect, DisconnectFromGame = Disconnect, Service_Ack = MessageReceived, LogOutRoom = LogOut,
    JoinRandomOrCreateRoom = JoinRandomRoom, JoinRoomResponse = CreateOrJoinRoom, JoinRoom = JoinTheRoom, FindRoom = FindFreeRoom, GetRoomList = GetRoomsList,
    TransformView = UserData, ReportImmortalityTimeEnd = UserImmortality, AbilityStart = AbilityStartEvent, AbilityAction = AbilityActionEvent,
    AbilityStop = AbilityEndEvent, ObstacleInteract = ObstacleInteractEvent, PlayerDisqualified = PlayersDisqalificationEvent, CheckPointChecked = UserHitCheckPoint,
    BeginRushTime = StartRushTime, Message = ChatMessage, someoneFinished = Finish, FinalCoundownStart = StartFinalCountdown, FinalCoundownEnd = EndFinalCountdown,
    ServerForceGameEnd = EndOfGame, AttachFacebookIdToCurrentDevice = AttachFacebookID, DetachFacebookId = DetachFacebookID, RefreshCommonLeaderboard = CommonLeaderboard,
    RefreshFriendsLeaderboard = FriendsLeaderboard, BeginPurchase = PurchaseBegin, InitPurchase = PurchaseBegin, EndPurchase = PurchaseEnd,
    TransactionPauseStarted = StartTransactionPause, RecieveSkinReward = AddSkin, RecieveCoinsReward = AddCoins,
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
    NonConsumable = BuyNonConsumable,
  }
}
