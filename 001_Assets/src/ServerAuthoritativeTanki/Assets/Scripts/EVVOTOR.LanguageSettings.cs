/*
 * Supplies the UI label table for the player's language. The table loads lazily from the name
 * stored in PlayerInfoKeeper. ChangeLanguage saves a new name, swaps the table and raises
 * OnLanguageChanged so listeners can refresh. An unknown name falls back to English.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LanguageSettings : MonoBehaviour
{
    // Label translations; a label missing here is shown under its own name (TextController).
    private static readonly Dictionary<string, Dictionary<string, string>> languages = new Dictionary<string, Dictionary<string, string>>()
    {
        { "english", new Dictionary<string, string>()
            {
                { "Select", "Select" }, { "Locked", "Locked" }, { "Active", "Active" }, { "Activate", "Activate" }, { "Unlock", "Unlock" },
                { "Play", "Play" }, { "Tutorial", "Tutorial" }, { "Shop", "Shop" }, { "Settings", "Settings" }, { "Leaderboard", "Leaderboard" },
                { "Friends", "Friends" }, { "Sound", "Sound" }, { "Music", "Music" }, { "Language", "Language" }, { "Back", "Back" },
                { "NotEnoughCoins", "Not enough coins" }, { "YouWon", "You won!" }, { "YouLost", "You lost" },
                { "skin.dragon", "Dragon" }, { "skin.knight", "Knight" }, { "skin.ninja", "Ninja" },
                { "skin.princess", "Princess" }, { "skin.robot", "Robot" }, { "skin.pirate", "Pirate" }
            }
        },
        { "russian", new Dictionary<string, string>()
            {
                { "Select", "Выбрать" }, { "Locked", "Закрыто" }, { "Active", "Активен" }, { "Activate", "Активировать" }, { "Unlock", "Открыть" },
                { "Play", "Играть" }, { "Tutorial", "Обучение" }, { "Shop", "Магазин" }, { "Settings", "Настройки" }, { "Leaderboard", "Рейтинг" },
                { "Friends", "Друзья" }, { "Sound", "Звук" }, { "Music", "Музыка" }, { "Language", "Язык" }, { "Back", "Назад" },
                { "NotEnoughCoins", "Недостаточно монет" }, { "YouWon", "Победа!" }, { "YouLost", "Поражение" },
                { "skin.dragon", "Дракон" }, { "skin.knight", "Рыцарь" }, { "skin.ninja", "Ниндзя" },
                { "skin.princess", "Принцесса" }, { "skin.robot", "Робот" }, { "skin.pirate", "Пират" }
            }
        }
    };

    /// <summary>
    /// Cached table; null until currentLanguage first reads it or ChangeLanguage sets it.
    /// </summary>
    private Dictionary<string, string> language;

    /// <summary>
    /// Raised after the new table is in place, so handlers already read the new language.
    /// </summary>
    public Action OnLanguageChanged;

    public Dictionary<string, string> currentLanguage
    {
        get
        {
            // Built from the stored name on first read; later reads reuse it until ChangeLanguage
            // replaces it.
            if (language == null)
                language = GetLanguage(PlayerInfoKeeper.language);

            return language;
        }
    }

    public void ChangeLanguage(string languageName)
    {
        // The name is saved even when unknown while the table falls back: "german" would be
        // stored, but English labels would show.
        PlayerInfoKeeper.language = languageName;
        language = GetLanguage(languageName);

        // The null check covers the case where no handler is subscribed.
        if (OnLanguageChanged != null)
            OnLanguageChanged();
    }

    private Dictionary<string, string> GetLanguage(string languageName)
    {
        Dictionary<string, string> result;
        // The lookup is case-sensitive, so "English" also falls back. A null name makes
        // TryGetValue throw ArgumentNullException.
        return languages.TryGetValue(languageName, out result) ? result : languages["english"];
    }
}
