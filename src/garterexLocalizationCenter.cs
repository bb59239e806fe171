/*
 * Keeps the current language and maps string keys to the Chinese or English sprite for it. Awake
 * indexes All by Key and loads the saved language. Renderers query GetSprite, and ForceRefreshAll
 * re-applies sprites to every active localization renderer after SetCurrentType changes the
 * language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class garterexLocalizationCenter : MonoBehaviour
{
    private static garterexLocalizationCenter instance;
    private Type type;
    public Item[] All;

    private Dictionary<string, Item> itemsByKey;

    public static garterexLocalizationCenter Instance
    {
        get { return instance; }
    }

    public void SetCurrentType(Type type)
    {
        this.type = type;
        // Saved as the enum's int, Cn 0 and Eng 1, so reordering Type changes what saved values
        // mean.
        PlayerPrefs.SetInt("Language", (int)this.type);
    }

    public bool UseHorizontalNameBoard
    {
        get { return type == Type.Eng; }
    }

    void Awake()
    {
        instance = this;
        itemsByKey = new Dictionary<string, Item>();
        foreach (var item in All)
        {
            // Add throws on a duplicate Key, which stops Awake partway.
            itemsByKey.Add(item.Key, item);
        }
        int saved = PlayerPrefs.GetInt("Language", (int)Type.Eng);
        type = (Type)saved;
    }

    public Sprite GetSprite(string key)
    {
        Item item;
        if (itemsByKey.TryGetValue(key, out item))
        {
            switch (type)
            {
                case Type.Cn:
                    return item.Cn;
                case Type.Eng:
                    return item.Eng;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        else
        {
            // An unknown key logs an error and returns null, which clears the caller's sprite.
            Debug.LogError("error key : " + key);
        }
        return null;
    }

    public void ForceRefreshAll()
    {
        var all = FindObjectsOfType<garterexLocalizationRenderer>();
        foreach (var renderer in all)
        {
            renderer.RefreshSprite();
        }
    }


    [Serializable]
    public class Item
    {
        public string Key = string.Empty;
        public Sprite Cn;
        public Sprite Eng;
    }

    public enum Type
    {
        Cn,
        Eng,
    }
}
