// Stands in for the localization plugin's Localizator: the text for an id from Resources/translations.txt, one "id=text" a line.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Localizator
{
    private static Dictionary<string, string> texts;

    /// <summary>The text for id, or id itself when there is none.</summary>
    public static string localized(string id)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            string asset = Resources.Load<TextAsset>("translations")?.text ?? "";
            foreach (string line in asset.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    texts[line[..separator].Trim()] = line[(separator + 1)..].Trim();
            }
        }
        return id != null && texts.TryGetValue(id, out string text) ? text : id;
    }
}
