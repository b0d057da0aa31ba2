using System.Collections.Generic;
using System.Xml.Serialization;
using EVVOTOR;
using Tellador.Assets.Scripts.EasyAsset;
using UnityEngine;

using Data = System.Collections.Generic.Dictionary<string, object>;
using DataList = System.Collections.Generic.List<object>;

//This class describes manger for handling all game settings in one place.
class SettingsManager : Singleton<SettingsManager>
{
	/// <summary>
	/// Other components read these through Singleton&lt;SettingsManager&gt;.Instance and
	/// dereference them directly, for example gameModeSettings, products, language and
	/// characterSettings. So each one must be assigned.
	/// </summary>
	public AbilitySettings abilitySettings;
	public RoomSettings roomSettings;
	public GameEnergySettings energySettings;
	public CharacterSettings characterSettings;
	public InputSettings inputSettings;
	public ProductSettings products;
	public LanguageSettings language;
	public CommonResources resources;
	public AISettings AISettings;
	public UISettings UISettings;
	public PushSettings pushSettings;
	// ----- инициализация настроек режим (например: поиск игры, создание игры, закрытие комнаты) ----------- //
	public GameModeSettings gameModeSettings;

	//Add Robots support
	public CharacterSettings specialBotSettings;

	//Add new GamesList
	public ServersListSettings serverListSettings;
}
