/*
 * Loads PNG images from the persistent "Banners" folder into sprites for two purposes. The first
 * is cross-promotion banners, kept per game title and banner id in big and small variants. The
 * second is spot-ad sprite lists, grouped by game name and by image type, either "Banner" or
 * "Icon". SaveBannerToPath writes a PNG and then rescans the folder through CheckAndLoadBanners.
 * LoadSpotAdSprites frees the previous sprites, rebuilds its groups from the files, and one second
 * later sets SpotAdsManager.IsBannerDownloaded and raises OnSpotAdBannerDownloaded.
 * ShuffleLocalBanner picks the banner to show, and RemoveClickedBanner drops that banner's game
 * and picks again.
 */
using LannoLin;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CrossPromotionBannerManager : Singleton<CrossPromotionBannerManager>
{

    /// <summary>
    /// Banner currently chosen for display; it is set by ShuffleLocalBanner and may be null when no
    /// entry has both sprites.
    /// </summary>
    [SerializeField]
    public LocalBannersData LastShowedBanner;
    /// <summary>
    /// Holds one entry per game title and banner id pair; the big and small sprites of an entry
    /// come from separate files.
    /// </summary>
    [SerializeField]
    List<LocalBannersData> lstLocalBanners = new List<LocalBannersData>();

    /// <summary>
    /// Rebuilt from scratch by each LoadSpotAdSprites call, after the sprites from the previous
    /// call have been destroyed.
    /// </summary>
    [HideInInspector]
    public List<SpotAdIconAndBanner> spotAdSpriteList = new List<SpotAdIconAndBanner>();
    [HideInInspector]
    public bool isSpriteLoaderCalled;
    /// <summary>
    /// Raised from SetIsBannerDownloaded. Being static, its handlers stay attached across scene
    /// loads until they are removed.
    /// </summary>
    public static event Action OnSpotAdBannerDownloaded;

    void Awake()
    {

    }

    /// <summary>
    /// Encodes the texture as PNG under persistentDataPath/Banners, creating the folder if needed,
    /// then reloads the cross-promotion banners so the new file is picked up at once.
    /// </summary>
    public void SaveBannerToPath(Texture2D texture, string filename)
    {
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/Banners");

        if (!dir.Exists)
            dir.Create();
        File.WriteAllBytes(Application.persistentDataPath + "/Banners/" + filename, texture.EncodeToPNG());

        CheckAndLoadBanners();
    }

    /// <summary>
    /// Looks only in the Banners folder, so bannerName must include the extension, for example
    /// "name.png".
    /// </summary>
    public bool CheckIfBannerExists(string bannerName)
    {
        if (File.Exists(Application.persistentDataPath + "/Banners/" + bannerName))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Rebuilds or updates lstLocalBanners from every file in the folder. A file is skipped, and
    /// its texture destroyed, when its game is installed or has been clicked before. Otherwise its
    /// sprite replaces the matching big or small slot, or it creates a new entry.
    /// </summary>
    void CheckAndLoadBanners(string folderName = "Banners")
    {
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/" + folderName);

        if (!dir.Exists)
            dir.Create();

        FileInfo[] info = dir.GetFiles();

        foreach (FileInfo file in info)
        {
            string[] bannerData;
            // File names are split on '-' after ".png" is removed. For example,
            // "ABC-x-y-7-big.png" gives ["ABC","x","y","7","big"]: index 0 is the game title and
            // index 3 is the banner id, so names need at least four parts.
            bannerData = file.Name.Replace(".png", string.Empty).Trim().Split('-');

            // The texture takes the file name so the sprite made from it carries that name too.
            Texture2D texture = LoadTextureFromFile(file.Name);
            texture.name = file.Name;
            // The title is upper-cased for both the installed-games check and the "Clicked_"
            // PlayerPrefs key, so those stored values must be upper-case to match.
            if (!UserProfile.instance.OtherInstalledGames.Contains(bannerData[0].ToUpper()) && PlayerPrefs.GetInt("Clicked_" + bannerData[0].ToUpper(), 0) == 0)
            {

                // An entry matches only when both the id and the title match, so the same title
                // with another id gets its own entry.
                int index = lstLocalBanners.FindIndex(f => ((f.BannerId == bannerData[3]) && (f.GameTitle == bannerData[0])));

                if (index > -1)
                {
                    if (file.Name.Contains("big"))
                    {
                        // Destroys the old sprite and its texture before replacing it, so
                        // reloading the same file does not pile up textures.
                        DestroySprite(lstLocalBanners[index].BigBanner);
                        lstLocalBanners[index].BigBanner = CreateBannerSprite(texture);
                    }
                    else
                    {
                        DestroySprite(lstLocalBanners[index].SmallBanner);
                        lstLocalBanners[index].SmallBanner = CreateBannerSprite(texture);
                    }
                }
                else
                {
                    LocalBannersData localBanner = new LocalBannersData();
                    localBanner.BannerId = bannerData[3];
                    localBanner.GameTitle = bannerData[0];
                    if (file.Name.Contains("big"))
                    {
                        localBanner.BigBanner = CreateBannerSprite(texture);
                    }
                    else
                    {
                        localBanner.SmallBanner = CreateBannerSprite(texture);
                    }
                    lstLocalBanners.Add(localBanner);
                }
            }
            else
            {
                // Nothing will reference this texture, so it is freed right away.
                UnityEngine.Object.Destroy(texture);
            }
        }
    }

    /// <summary>
    /// Builds spotAdSpriteList from the folder's files, matched against
    /// UserProfile.SpotAdPriorityList. It then schedules the downloaded flag and the event one
    /// second later.
    /// </summary>
    public void LoadSpotAdSprites(string folderName = "Banners")
    {
        // Destroys every sprite from the previous build, textures included, before the list is
        // replaced.
        foreach (SpotAdIconAndBanner oldEntry in spotAdSpriteList)
            foreach (Sprite oldSprite in oldEntry.ImageList)
                DestroySprite(oldSprite);
        spotAdSpriteList = null;
        spotAdSpriteList = new List<SpotAdIconAndBanner>();
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/" + folderName);

        if (!dir.Exists)
            dir.Create();

        // Pruning runs only when the folder holds fewer files than DataBaseManager expects. It
        // then removes each priority entry whose banner or icon name matches no file.
        if (dir.GetFiles().Length < DataBaseManager.Instance.numberOfImagesToDownload)
        {
            // Loops over a copy of the priority list, so changes made to it during the loop do not
            // break the enumeration.
            foreach (OtherGamesBanner spotAdPriority in new List<OtherGamesBanner>(UserProfile.SpotAdPriorityList))
            {
                bool isFound = false;
                foreach (FileInfo file in dir.GetFiles())
                {
                    // A file counts as a match when the entry's name contains the file name.
                    // Equality is a special case of this, so "ABC-icon.png" also matches a name
                    // such as "x/ABC-icon.png".
                    if (spotAdPriority.BannerName.Contains(file.Name) || spotAdPriority.BannerName == file.Name
                        || spotAdPriority.IconName.Contains(file.Name) || spotAdPriority.IconName == file.Name)
                    {
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    UserProfile.instance.RemoveSpotAdData(spotAdPriority);
                }
            }
        }

        FileInfo[] info = dir.GetFiles();

        foreach (FileInfo file in info)
        {
            // Every file in the folder is decoded, even ones no priority entry refers to; those
            // sprites are destroyed again.
            Texture2D texture = LoadTextureFromFile(file.Name);
            texture.name = file.Name;

            Sprite banner = CreateBannerSprite(texture);
            // The first priority entry that matches wins. Within an entry the banner name is
            // tested before the icon name, so a file matching both is filed only as a banner.
            foreach (OtherGamesBanner spotAdPriority in UserProfile.SpotAdPriorityList)
            {
                if (spotAdPriority.BannerName.Contains(texture.name) || texture.name == spotAdPriority.BannerName)
                {
                    // Sprites are appended to the existing group with the same game name and image
                    // type; a new group is created only when none exists yet.
                    if (spotAdSpriteList.Count > 0)
                    {
                        int index = spotAdSpriteList.FindIndex(f => ((f.GameName == spotAdPriority.GameName) && (f.ImageType == "Banner")));
                        if (index > -1)
                        {
                            spotAdSpriteList[index].ImageList.Add(banner);
                        }
                        else
                        {
                            SpotAdIconAndBanner spotAdIconAndBanner = new SpotAdIconAndBanner();
                            spotAdIconAndBanner.GameName = spotAdPriority.GameName;
                            spotAdIconAndBanner.ImageType = "Banner";
                            spotAdIconAndBanner.ImageList.Add(banner);
                            spotAdSpriteList.Add(spotAdIconAndBanner);
                        }
                    }
                    else
                    {
                        SpotAdIconAndBanner spotAdIconAndBanner = new SpotAdIconAndBanner();
                        spotAdIconAndBanner.GameName = spotAdPriority.GameName;
                        spotAdIconAndBanner.ImageType = "Banner";
                        spotAdIconAndBanner.ImageList.Add(banner);
                        spotAdSpriteList.Add(spotAdIconAndBanner);

                    }
                    break;
                }
                else if (spotAdPriority.IconName.Contains(texture.name) || texture.name == spotAdPriority.IconName)
                {
                    if (spotAdSpriteList.Count > 0)
                    {
                        int index = spotAdSpriteList.FindIndex(f => ((f.GameName == spotAdPriority.GameName) && (f.ImageType == "Icon")));
                        if (index > -1)
                        {
                            spotAdSpriteList[index].ImageList.Add(banner);
                        }
                        else
                        {
                            SpotAdIconAndBanner spotAdIconAndBanner = new SpotAdIconAndBanner();
                            spotAdIconAndBanner.GameName = spotAdPriority.GameName;
                            spotAdIconAndBanner.ImageType = "Icon";
                            spotAdIconAndBanner.ImageList.Add(banner);
                            spotAdSpriteList.Add(spotAdIconAndBanner);
                        }
                    }
                    else
                    {
                        SpotAdIconAndBanner spotAdIconAndBanner = new SpotAdIconAndBanner();
                        spotAdIconAndBanner.GameName = spotAdPriority.GameName;
                        spotAdIconAndBanner.ImageType = "Icon";
                        spotAdIconAndBanner.ImageList.Add(banner);
                        spotAdSpriteList.Add(spotAdIconAndBanner);
                    }
                    break;
                }
            }
            // DestroySprite also frees the texture, so a file that no group claims leaves nothing
            // in memory.
            if (!spotAdSpriteList.Exists(f => f.ImageList.Contains(banner)))
                DestroySprite(banner);
        }
        // Unity finds the method by its string name, so renaming SetIsBannerDownloaded silently
        // stops the flag and the event.
        Invoke("SetIsBannerDownloaded", 1);
    }

    /// <summary>
    /// Sets the flag before raising the event, so handlers already see IsBannerDownloaded as true.
    /// </summary>
    void SetIsBannerDownloaded()
    {
        SpotAdsManager.Instance.IsBannerDownloaded = true;
        if (OnSpotAdBannerDownloaded != null)
            OnSpotAdBannerDownloaded();
    }

    /// <summary>
    /// Removes every entry with the shown banner's title, whatever its id, then picks a new banner.
    /// LastShowedBanner must be set before this is called.
    /// </summary>
    public void RemoveClickedBanner()
    {
        lstLocalBanners.RemoveAll(f => (f.GameTitle == LastShowedBanner.GameTitle));
        ShuffleLocalBanner();
    }

    public void ShuffleLocalBanner()
    {
        // Only entries with both the big and the small sprite loaded are eligible.
        List<LocalBannersData> lstTemp = lstLocalBanners.FindAll(f => (f.BigBanner != null && f.SmallBanner != null));

        if (lstTemp.Count > 0)
        {
            // The integer overload of Random.Range excludes its upper bound. With 3 candidates the
            // index is 0, 1 or 2.
            LastShowedBanner = lstTemp[UnityEngine.Random.Range(0, lstTemp.Count)];
        }
        else
        {
            LastShowedBanner = null;
        }
    }

    /// <summary>
    /// Also destroys the sprite's texture, so a texture must not be shared with a sprite that is
    /// still in use.
    /// </summary>
    private void DestroySprite(Sprite sprite)
    {
        if (sprite == null)
            return;
        UnityEngine.Object.Destroy(sprite.texture);
        UnityEngine.Object.Destroy(sprite);
    }

    Sprite CreateBannerSprite(Texture2D banner)
    {
        // Covers the whole texture with a centered pivot. The name copied from the texture is the
        // file name.
        Sprite eventImage = Sprite.Create(banner, new Rect(0, 0, banner.width, banner.height), new Vector2(0.5f, 0.5f));
        eventImage.name = banner.name;
        return eventImage;
    }

    /// <summary>
    /// Returns null when the file is missing. It always reads from the Banners folder, whatever
    /// folderName the caller used.
    /// </summary>
    Texture2D LoadTextureFromFile(string filename)
    {
        Texture2D texture = null;
        if (File.Exists(Application.persistentDataPath + "/Banners/" + filename))
        {
            byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/Banners/" + filename);
            // LoadImage resizes the 1x1 placeholder to the decoded image's size.
            texture = new Texture2D(1, 1);
            texture.LoadImage(fileData);
        }
        return texture;
    }
}
/// <summary>
/// One cross-promotion banner: the game title and banner id come from the file name, and each
/// sprite slot is filled by a file with or without "big" in its name.
/// </summary>
[System.Serializable]
public class LocalBannersData
{
    public string BannerId;
    public string GameTitle;
    public Sprite BigBanner;
    public Sprite SmallBanner;

    public LocalBannersData()
    {
    }

    public LocalBannersData(string _bannerId, string _title, Sprite _bigBanner, Sprite _smallBanner)
    {
        BannerId = _bannerId;
        GameTitle = _title;
        BigBanner = _bigBanner;
        SmallBanner = _smallBanner;
    }
}

/// <summary>
/// A spot-ad group: every sprite of one ImageType for one game name, in the order the files were
/// read.
/// </summary>
[System.Serializable]
public class SpotAdIconAndBanner
{
    public string GameName;
    public string ImageType;
    /// <summary>
    /// Created with each instance, so callers can Add without checking for null.
    /// </summary>
    public List<Sprite> ImageList = new List<Sprite>();

    public SpotAdIconAndBanner()
    { }

    public SpotAdIconAndBanner(string _gameName, string _imageType, Sprite _image)
    {
        GameName = _gameName;
        ImageType = _imageType;
        ImageList.Add(_image);
    }
    public SpotAdIconAndBanner(string _gameName, string _imageType)
    {
        GameName = _gameName;
        ImageType = _imageType;
    }
}
