using System;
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
        SavegameManager.Instance.OnSave -= new Action<Savegame.Savegame>(Save);
        SavegameManager.Instance.OnSave += new Action<Savegame.Savegame>(Save);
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
      GlobalStorage.instance.RemoveAllItems();
      using (var enumerator = storageSavedata.Items.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          var storageData = enumerator.Current;
          StorableTemplate configItem = Config.Instance.GetConfigs<ProductsTemplate>(8).Find(x => x.Id == storageData.Key);
          if (configItem == null)
            configItem = Config.Instance.GetConfigs<ResourceTemplate>(7).Find(x => x.Id == storageData.Key);
          GlobalStorage.instance.AddToStorage(configItem, storageData.Value);
        }
      }
    }
  }
}
