/*
 * Saves the edited grid as JSON in a DefaultGrid folder under the persistent data path, using
 * Newtonsoft. Loads the default grid from a Resources text asset, using JsonUtility. The save
 * location and the load location differ, so LoadDefaultGrid never reads the file that
 * SaveDefaultGrid writes.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;
using Alvario.MyPlanetEarth.IngameLevelEditor;

namespace Alvario.MyPlanetEarth.Grids
{
    public class DefaultGridManager
    {
        private static readonly string DIRECTORY_PATH = Application.persistentDataPath + Path.DirectorySeparatorChar + "DefaultGrid";
        private static readonly string FILE_PATH = DIRECTORY_PATH + Path.DirectorySeparatorChar + "defaultGrid.json";

        public static void SaveDefaultGrid(GridEditContext context)
        {
            // A null context does nothing: no file is written and no error is raised.
            if (context == null)
            {
                return;
            }

            var json = JsonConvert.SerializeObject(context.ToDefaultGrid());

            if (!Directory.Exists(DIRECTORY_PATH))
            {
                Directory.CreateDirectory(DIRECTORY_PATH);
            }

            // File.CreateText replaces any existing file at this path.
            using (StreamWriter outputFile = File.CreateText(FILE_PATH))
            {
                outputFile.Write(json);
            }
        }

        public static DefaultGrid LoadDefaultGrid()
        {
            // Resources paths omit the extension. If the asset is missing, an exception is thrown
            // instead of returning null.
            var defaultSaveGrid = Resources.Load<TextAsset>("DefaultGrid/defaultGrid");
            
            if (defaultSaveGrid == null)
            {
                throw new Exception("defaultGrid.json not found.");
            }

            DefaultGrid grid = JsonUtility.FromJson<DefaultGrid>(defaultSaveGrid.text);
            return grid;
        }
    }
}
