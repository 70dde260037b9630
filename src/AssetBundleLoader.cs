/*
 * Loads game content from asset bundle files in the streaming assets folder and caches each opened
 * bundle in a field on the singleton, so later calls reuse it instead of reading the file again.
 * Episode screens are chosen by exact prefab name, instantiated from the matching bundle and
 * returned under the plain prefab name. The three level loaders all read the same levels bundle
 * and return the named XML asset parsed into an XDocument, or null when the bundle or asset cannot
 * be found.
 */
using UnityEngine;
using System;
using System.Xml.Linq;

public class AssetBundleLoader : Singleton<AssetBundleLoader> {

    /// <summary>
    /// Shared by all three level loaders below, each of which opens it on first use.
    /// </summary>
    AssetBundle levelBundle;
    AssetBundle eventLevelBundle;
    AssetBundle themeLevelBundle;

    AssetBundle episode_normal_Bundle;
    AssetBundle episode_tournament_5_Bundle;
    AssetBundle episode_tournament_10_Bundle;
    AssetBundle episode_theme_Bundle;

    AssetBundle common_episode;

    public GameObject LoadEpisodeContent(string prefabName)
    {
        // The common episode bundle is opened once, before any episode-specific bundle, and kept
        // for the loader's lifetime.
        if(common_episode == null)
        {
            string levelFilePathCommon = Application.streamingAssetsPath + "/common-episode";
            common_episode = AssetBundle.LoadFromFile(levelFilePathCommon);
        }
        // Only the four exact names below pick a bundle, so callers must pass one of them; each
        // bundle is opened on the first request for its prefab and reused after that, since Unity
        // will not load the same bundle file twice while it is still loaded.
        AssetBundle _bundle = null;
        if(prefabName == "EpisodeScreen-Content-1")
        {
            if (episode_normal_Bundle == null)
            {
                string levelFilePath = Application.streamingAssetsPath + "/episode_normal";
                episode_normal_Bundle = AssetBundle.LoadFromFile(levelFilePath);
            }
            _bundle = episode_normal_Bundle;
        }
        else if (prefabName == "EpisodeScreen-Content-1-Level_5")
        {
            if (episode_tournament_5_Bundle == null)
            {
                string levelFilePath = Application.streamingAssetsPath + "/episode_level_5";
                episode_tournament_5_Bundle = AssetBundle.LoadFromFile(levelFilePath);
            }
            _bundle = episode_tournament_5_Bundle;
        }
        else if (prefabName == "EpisodeScreen-Content-1-Level_10")
        {
            if (episode_tournament_10_Bundle == null)
            {
                string levelFilePath = Application.streamingAssetsPath + "/episode_level_10";
                episode_tournament_10_Bundle = AssetBundle.LoadFromFile(levelFilePath);
            }
            _bundle = episode_tournament_10_Bundle;
        }
        else if (prefabName == "EpisodeScreen-Content-1-SPL")
        {
            if (episode_theme_Bundle == null)
            {
                string levelFilePath = Application.streamingAssetsPath + "/episode_theme";
                episode_theme_Bundle = AssetBundle.LoadFromFile(levelFilePath);
            }
            _bundle = episode_theme_Bundle;
        }
        // The asset is looked up as the prefab name plus ".prefab", for example
        // "EpisodeScreen-Content-1.prefab" from the episode_normal bundle.
        GameObject obj = Instantiate(_bundle.LoadAsset<GameObject>(prefabName+".prefab"));
        // Instantiate names the copy "EpisodeScreen-Content-1(Clone)"; removing the suffix gives
        // back "EpisodeScreen-Content-1".
        obj.name = obj.name.Replace("(Clone)", string.Empty);
        return obj;
    }

    public XDocument LoadNormalLevel(string levelName)
    {
        // The bundle is reopened when the field is empty or holds a bundle with another name.
        if(levelBundle == null || levelBundle.name != "levels")
        {
            string levelFilePath = Application.streamingAssetsPath + "/levels";
            levelBundle = AssetBundle.LoadFromFile(levelFilePath);
        }
        // LoadFromFile yields null if the file cannot be opened, in which case the method falls
        // through to return null.
        if(levelBundle != null)
        {
            // Levels are stored as text assets named after the level plus ".xml"; a missing asset
            // makes the cast give null and the method returns null.
            TextAsset text = levelBundle.LoadAsset(levelName+".xml", typeof(TextAsset)) as TextAsset;
            if (text != null)
            {
                // Parsing throws if the stored text is not well-formed XML.
                return XDocument.Parse(text.ToString());
            }
        }
        return null;
    }

    public XDocument LoadEventLevel(string levelName)
    {
        // Event levels use the same lookup and the same levels bundle as LoadNormalLevel.
        if (levelBundle == null || levelBundle.name != "levels")
        {
            string levelFilePath = Application.streamingAssetsPath + "/levels";
            levelBundle = AssetBundle.LoadFromFile(levelFilePath);
        }
        if (levelBundle != null)
        {
            TextAsset text = levelBundle.LoadAsset(levelName+".xml", typeof(TextAsset)) as TextAsset;
            if (text != null)
            {
                return XDocument.Parse(text.ToString());
            }
        }
        return null;
    }
    public XDocument LoadThemeLevel(string levelName)
    {
        // Theme levels also come from the shared levels bundle, with the same lookup.
        if (levelBundle == null || levelBundle.name != "levels")
        {
            string levelFilePath = Application.streamingAssetsPath + "/levels";
            levelBundle = AssetBundle.LoadFromFile(levelFilePath);
        }
        if (levelBundle != null)
        {
            TextAsset text = levelBundle.LoadAsset(levelName+".xml", typeof(TextAsset)) as TextAsset;
            if (text != null)
            {
                return XDocument.Parse(text.ToString());
            }
        }
        return null;
    }
}
