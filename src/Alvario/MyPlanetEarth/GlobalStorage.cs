/*
 * Keeps one shared storage component and ties it into saving and loading. The first instance to
 * wake becomes the static instance and hooks Save to the save event. Load clears storage and
 * re-adds each saved item by template id.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth
{
  public class GlobalStorage : StorageBehaviour, ISaveable
  {
    private static GlobalStorage instance;

    public static GlobalStorage Instance
    {
      get
      {
        return GlobalStorage.instance;
      }
    }

    private void Awake()
    {
      if (GlobalStorage.instance == null)
      {
        GlobalStorage.instance = this;
        // Removing before adding keeps Save from being registered twice on the save event.
        SavegameManager.Instance.OnSave -= Save;
        SavegameManager.Instance.OnSave += Save;
      }
      else
        UnityEngine.Object.Destroy(this);
    }

    public void Save(Savegame.Savegame savegame)
    {
      savegame.GlobalStorageSaveData = new StorageSavedata();
      savegame.GlobalStorageSaveData.AddDataFromSlots(GlobalStorage.instance.slots);
    }

    public void Load(Savedata savedata)
    {
      StorageSavedata storageSavedata = (StorageSavedata) savedata;
      // Clearing first means loaded amounts replace the current contents instead of adding to
      // them.
      GlobalStorage.instance.RemoveAllItems();
      foreach (var storageData in storageSavedata.Items)
      {
        // Each key is looked up among products first, then among resources.
        StorableTemplate configItem = Config.Instance.GetConfigs<ProductsTemplate>(Config.ConfigID.ProductsTemplate).Find(x => x.Id == storageData.Key);
        if (configItem == null)
          configItem = Config.Instance.GetConfigs<ResourceTemplate>(Config.ConfigID.RessourcesTemplate).Find(x => x.Id == storageData.Key);
        GlobalStorage.instance.AddToStorage(configItem, storageData.Value);
      }
    }
  }
}
