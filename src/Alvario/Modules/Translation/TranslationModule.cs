/*
 * Loads key-to-text translation tables for the device language, from a locally saved file, a
 * bundled resource or a remote service, and answers lookups from the resulting dictionary.
 * OnRegister starts GetLastModificationTimestamp, which reads the server's modification time for
 * the configured version, loads any local data and then starts GetAllTranslationData. That
 * coroutine downloads the full data only when the server time is newer than the one stored in
 * PlayerPrefs; it then rebuilds currentLanguage, saves the data to persistent storage and stores
 * the new time. All instances share the static allData, and OnLanguageLoaded subscribers are
 * invoked once before the event is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Alvario.Languages;
using Alvario.Modules.Core;
using UnityEngine;
using UnityEngine.Networking;

namespace Alvario.Modules.Translation
{
    [ExecuteInEditMode]
    public class TranslationModule : MonoBehaviour, ITranslationModule
    {
        public delegate void languageLoaded();

        public static event languageLoaded OnLanguageLoaded;
        
        private string apiKey;

        public Dictionary<string, string> currentLanguage;
        /// <summary>
        /// Static, so every instance shares one table of language code to key-to-text entries; a
        /// download replaces it only when the response is not "[]".
        /// </summary>
        private static AllLanguageData allData = new AllLanguageData();
        private string languageCode;
        private string fallbackLanguage;
        private TextAsset translationDataAsset;
        private string translationDataString;

        /// <summary>
        /// Set while GetAllTranslationData downloads; another run and the save coroutine poll it
        /// once per second before going on.
        /// </summary>
        private bool loadingData;

        private DateTime savedModificationTime;

        private string url;
        private string version;

        private bool dataLoaded;

        public bool Done;

        private DateTime serverLastModified;

        /// <summary>
        /// Server modification time in whole seconds since the Unix epoch, compared with the value
        /// saved in PlayerPrefs under "lastTranslationModification".
        /// </summary>
        private int serverLastModifiedUnixTime;
        private bool lowerKeys;
        private int lastSavedModification;

        /// <summary>
        /// SetTranslationModule assigns the same four settings and base address for instances that
        /// are not built through this constructor.
        /// </summary>
        public TranslationModule(string apikey, string version, bool lowerKeys = false, string fallbackLanguage = "en")
        {
            apiKey = apikey;
            this.version = version;
            this.lowerKeys = lowerKeys;
            this.fallbackLanguage = fallbackLanguage;
            url = "https://translation-cdn.example";
        }

        public void SetTranslationModule(string apiKey, string version, bool lowerKeys = false,
            string fallbackLanguage = "en")
        {
            this.apiKey = apiKey;
            this.version = version;
            this.lowerKeys = lowerKeys;
            this.fallbackLanguage = fallbackLanguage;
            url = "https://translation-cdn.example";
        }

        public void OnRegister()
        {
            // Starts the whole load chain; StartCoroutine runs it only while this object is
            // active.
            StartCoroutine(GetLastModificationTimestamp());
        }

        public void OnGameInitialized()
        {
        }

        public void Dispose(){}
        

        public class LastMod
        {
            public string date;
            public string timezone;
            public string timezone_type;
        }

        /// <summary>
        /// Shape of the downloaded JSON: content maps a language code to its entries, and
        /// lastLanguageCode records the last language built into currentLanguage.
        /// </summary>
        private class AllLanguageData
        {
            public LastMod last_modified;
            public Dictionary<string, Dictionary<string, string>> content = new Dictionary<string, Dictionary<string, string>>();
            string used_branches;
            public string lastLanguageCode;
        }

        private class TranslationException : Exception
        {
            public TranslationException(string message) : base(message)
            {
            }
        }

        public IEnumerator GetLastModificationTimestamp()
        {
            // Requests the version list; the body may arrive gzip-compressed, which Decompress
            // handles either way.
            var request = UnityWebRequest.Get(url + "/api/project/" + apiKey + "/versions");
            request.SetRequestHeader("Accept-Encoding", "gzip");
            request.SendWebRequest();
            
            while(!request.isDone)
                yield return null;
            
            // On a request error the chain stops here, so neither local data nor a download is
            // loaded.
            if (!string.IsNullOrEmpty(request.error))
            {
                UnityEngine.Debug.LogError(request.error);
                yield break;
            }
            
            List<TranslationVersion> translationVersions = JsonConvert.DeserializeObject<List<TranslationVersion>>(Decompress(request.downloadHandler.data));
            
            foreach (var translationVersion in translationVersions)
            {
                // Only an active entry whose version string matches is used; if several match the
                // last one wins, and if none match serverLastModifiedUnixTime stays 0.
                if (translationVersion.version == version && translationVersion.active)
                {
                    DateTime.TryParse(translationVersion.last_translation_modification.date, out serverLastModified);

                    serverLastModifiedUnixTime = (int) serverLastModified.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                }
            }

            request.Dispose();

            // GetInt returns 0 when the key was never saved, so the first run downloads whenever
            // the server time is positive.
            lastSavedModification = PlayerPrefs.GetInt("lastTranslationModification");

            // Local data is loaded first, so lookups can work while the download is still pending.
            LoadLanguageData();
            StartCoroutine(GetAllTranslationData());
        }
        
        private class TranslationVersion
        {
            public string id;
            public string version;
            public bool active;
            public LastMod last_translation_modification;
        }

        public void CheckProjectLanguages()
        {
            if (allData == null)
                return;

            // An absent device language falls back to "en" here, not to fallbackLanguage.
            if (!allData.content.ContainsKey(languageCode))
            {
                languageCode = "en";
            }
        }

        [Obsolete("This method uses the old request mechanics with the .net WebClient class -> if still in use add 'Accept-Encoding' 'gzip' to the Headers")] 
        public static void LoadTranslationIntoResources(string pApiKey, string pVersion, bool useLiveServer)
        {
            // Synchronously fetches the version list and then the full data, and writes it into
            // the Resources folder that LoadLanguageData reads at runtime.
            bool success = false;
            string responseText = string.Empty;

            string theUrl = useLiveServer ? "https://translation-cdn.example" : "https://i18n-staging.example";

            var timestamp = 0;

            try
            {
                SendRequest(theUrl + "/api/project/" + pApiKey + "/versions", r =>
                {
                    success = true;
                    responseText = r;
                    UnityEngine.Debug.Log("Finished downloading timestamp");
                });

                if (!success)
                {
                    throw new TranslationException("Could not download last modification timestamp!!");
                }

                List<TranslationVersion> translationVersions = JsonConvert.DeserializeObject<List<TranslationVersion>>(responseText);

                foreach (var translationVersion in translationVersions)
                {
                    // Entries for other versions or inactive ones are skipped; the last matching
                    // entry's time becomes the timestamp, which stays 0 if nothing matches.
                    if (translationVersion.version != pVersion || !translationVersion.active) continue;
                    DateTime.TryParse(translationVersion.last_translation_modification.date, out DateTime serverLastModified);

                    timestamp =  (int)serverLastModified.ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Something went wrong trying to download last modification timestamp! \n Stacktrace: " + e);
                Console.WriteLine(e);
                throw;
            }
            
            // The timestamp is appended to the data address after a "$" separator.
            string webrequestUrl = theUrl + "/api/project/all/" + pApiKey + "/" + pVersion + "$" +
                                   timestamp;

            try
            {
                success = false;
                responseText = string.Empty;
                SendRequest(webrequestUrl, r =>
                {
                    success = true;
                    responseText = r;

                    UnityEngine.Debug.Log("Finished downloading translation data!");
                });


                if (!success)
                {
                    throw new TranslationException("Could not download translation data!");
                }

                // A "[]" body counts as no data and throws instead of writing the file.
                if (!responseText.Equals("[]"))
                {
                    if (!Directory.Exists("Assets/Resources/LanguageData"))
                    {
                        Directory.CreateDirectory(Application.dataPath + "/Resources/LanguageData");
                    }

                    File.WriteAllText("Assets/Resources/LanguageData/translationData.txt",
                        responseText);
                }
                else
                {
                    throw new TranslationException("The translation data was empty");
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Something went wrong trying to download translation data! \n Stacktrace: " + e);
                Console.WriteLine(e);
                throw;
            }

            UnityEngine.Debug.Log("Loading");
        }

        public IEnumerator GetAllTranslationData()
        {
            // A stored time no older than the server time means the cached data is current, so
            // nothing is downloaded and currentLanguage is rebuilt only if something is waiting on
            // OnLanguageLoaded.
            if (lastSavedModification >= serverLastModifiedUnixTime)
            {
                if (OnLanguageLoaded != null)
                {
                    CheckProjectLanguages();
                    LoadCurrentLanguage();
                }

                yield break;
            }
            else
            {
                translationDataAsset = new TextAsset();
                languageCode = LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();

                // Waits while another run holds loadingData, then claims it for this download.
                while (loadingData)
                    yield return new WaitForSeconds(1f);

                loadingData = true;

                string webrequestUrl = url + "/api/project/all/" + apiKey + "/" + version + "?_format=json_gzip$" +
                                       serverLastModifiedUnixTime;

                using (UnityWebRequest webRequest = UnityWebRequest.Get(webrequestUrl))
                {
                    webRequest.SetRequestHeader("Accept-Encoding", "gzip");
                    webRequest.SendWebRequest();

                    while (!webRequest.isDone)
                    {
                        yield return null;
                    }

                    // On error the module rebuilds from whatever allData already holds, and the
                    // saved timestamp is not updated, so the next start tries the download again.
                    if (!string.IsNullOrEmpty(webRequest.error))
                    {
                        UnityEngine.Debug.Log(webRequest.error);

                        CheckProjectLanguages();
                        LoadCurrentLanguage();

                        yield break;
                    }
                    else
                    {
                        string result = Decompress(webRequest.downloadHandler.data);

                        // "[]" means no data, and allData keeps its previous contents.
                        if (result != "[]")
                        {
                            allData = JsonConvert.DeserializeObject<AllLanguageData>(result);
                        }
                    }
                }

                CheckProjectLanguages();
                LoadCurrentLanguage();
                loadingData = false;

                // The save coroutine waits for loadingData to clear, then writes allData as JSON
                // to persistent storage, which LoadLanguageData prefers on the next start.
                StartCoroutine(SaveAfterLoadingAndChecking());

                // LoadCurrentLanguage may already have raised and cleared the event, in which case
                // Done is not set here.
                if (OnLanguageLoaded != null)
                {
                    Done = true;
                    
                    OnLanguageLoaded();
                    OnLanguageLoaded = null;
                    
                    dataLoaded = true;
                }

                // Stored only after a download attempt that returned no error, so the next start
                // skips the fetch until the server time changes.
                PlayerPrefs.SetInt("lastTranslationModification", serverLastModifiedUnixTime);
                
                PlayerPrefs.Save();
                
                yield break;
            }
        }

        /// <summary>
        /// Input that is not gzip makes GZipStream throw, and the bytes are then read as plain
        /// UTF-8 text.
        /// </summary>
        public string Decompress(byte[] data)
        {
            try
            {
                using (var compressedStream = new MemoryStream(data))
                {
                    using (var gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress))
                    {
                        using (var reader = new StreamReader(gzipStream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return Encoding.UTF8.GetString(data);
            }
        }

        /// <summary>
        /// Rebuilds currentLanguage from allData for languageCode; if that code is absent, the
        /// previous dictionary is kept.
        /// </summary>
        void LoadCurrentLanguage()
        {
            if (allData == null)
                return;

            if (allData.content.ContainsKey(languageCode))
            {
                currentLanguage = new Dictionary<string, string>();

                foreach (var item in allData.content[languageCode])
                {
                    // IsNullOrWhiteSpace already covers empty values, so this test amounts to "has
                    // visible text".
                    if (!string.IsNullOrEmpty(item.Value) && !string.IsNullOrWhiteSpace(item.Value))
                    {
                        // Values containing "404 -" are replaced by the fallback language's text
                        // for the same key; the fallback value itself is not checked.
                        if (item.Value.Contains("404 -"))
                        {
                            if (lowerKeys)
                            {
                                currentLanguage.Add(item.Key.ToLower(), allData.content[fallbackLanguage][item.Key]);
                            }
                            else
                            {
                                currentLanguage.Add(item.Key, allData.content[fallbackLanguage][item.Key]);
                            }
                        }
                        else
                        {
                            if (lowerKeys)
                            {
                                currentLanguage.Add(item.Key.ToLower(), item.Value);
                            }
                            else
                            {
                                currentLanguage.Add(item.Key, item.Value);
                            }
                        }
                    }
                    else
                    {
                        // Empty entries get a "404 - key not present" placeholder, stored under
                        // the key as written even when lowerKeys is set.
                        currentLanguage.Add(item.Key, "404 - " + item.Key + " not present");
                    }
                }
            }

            allData.lastLanguageCode = languageCode;

            // The event is raised only when a table exists, then cleared so its subscribers run
            // once.
            if (OnLanguageLoaded != null && currentLanguage !=null )
            {
                UnityEngine.Debug.Log("Language Loaded");

                OnLanguageLoaded();
                OnLanguageLoaded = null;
            }

            dataLoaded = true;
        }

        /// <summary>
        /// Sources are tried in order: the saved file in persistentDataPath, then the bundled
        /// resource "LanguageData/translationData", then a download when neither exists.
        /// </summary>
        public void LoadLanguageData()
        {
            translationDataAsset = new TextAsset();
            languageCode = LanguageHelper.GetLanguageCode(Application.systemLanguage).ToLower();

            if (File.Exists(Application.persistentDataPath + "/translationData.txt"))
            {
                UnityEngine.Debug.Log("Loading local language data");
                translationDataString = File.ReadAllText(Application.persistentDataPath + "/translationData.txt");
                allData = JsonConvert.DeserializeObject<AllLanguageData>(File.ReadAllText(Application.persistentDataPath + "/translationData.txt"));

                CheckProjectLanguages();
                LoadCurrentLanguage();
            }
            else if ((translationDataAsset = Resources.Load("LanguageData/translationData") as TextAsset) != null)
            {
                UnityEngine.Debug.Log("Loading resource language data");
                translationDataString = translationDataAsset.text;
                allData = JsonConvert.DeserializeObject<AllLanguageData>(translationDataAsset.text);
                CheckProjectLanguages();
                LoadCurrentLanguage();
            }
            else
            {
                StartCoroutine(GetAllTranslationData());
            }
        }

        public IEnumerator SaveAfterLoadingAndChecking()
        {
            while (loadingData)
                yield return new WaitForSeconds(1f);

            // Serializes the whole shared table with every language, not just the current one.
            translationDataString = JsonConvert.SerializeObject(allData);

            File.WriteAllText(Application.persistentDataPath + "/translationData.txt", translationDataString);
        }

        [Obsolete("This Method shouldn't be used or add Encoding gzip Header to it")]

        static void SendRequest(string url, Action<string> onSuccess)
        {
            string response = new WebClient().DownloadString(url);

            onSuccess?.Invoke(response);
        }

        /// <summary>
        /// Unlike LoadCurrentLanguage, this reuses the existing dictionary, treats any value
        /// starting with "40" as missing, and leaves languageCode unchanged.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            if (allData.content.ContainsKey(languageCode))
            {
                currentLanguage.Clear();

                foreach (var item in allData.content[languageCode])
                {
                    if (item.Value[0]=='4' && item.Value[1]=='0')
                    {
                        if (lowerKeys)
                        {
                            currentLanguage.Add(item.Key.ToLower(), allData.content[fallbackLanguage][item.Key]);
                        }
                        else
                        {
                            currentLanguage.Add(item.Key, allData.content[fallbackLanguage][item.Key]);
                        }
                    }
                    else
                    {
                        if (lowerKeys)
                        {
                            currentLanguage.Add(item.Key.ToLower(), item.Value);
                        }
                        else
                        {
                            currentLanguage.Add(item.Key, item.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loaded means a table exists and holds at least one entry.
        /// </summary>
        public bool IsTranslationLoaded()
        {
            if (currentLanguage == null)
            {
                return false;
            }
            else
            {
                return currentLanguage.Count > 0;
            }
        }

        public string GetTranslation(string key)
        {
            // Keys are normalised the same way the table was built, so " Title " finds "title"
            // when lowerKeys is set.
            key = key.Trim();
            
            if (lowerKeys)
                key = key.ToLower();

            if (allData == null || currentLanguage == null)
            {
                return "translation not found for " + key;
            }
            
            // An empty table before any load returns this message; once dataLoaded is set, a
            // missing key returns the not-found text instead.
            if(!dataLoaded && currentLanguage.Count == 0)
                return "translation not loaded yet";

            if (currentLanguage.TryGetValue(key, out var original))
            {
                return original;
            }

            return "translation not found for " + key;
        }

        //Return false if the key is not found, and set the outvalue to a "not found" message for the key
        public bool TryToGetTranslation(string key, out string FoundTranslation)
        {
            key = key.Trim();
            
            if (lowerKeys)
                key = key.ToLower();

            if (allData == null || currentLanguage == null)
            {
                FoundTranslation = "Translation not found for " + key;
                return false;
            }
            
            if(!dataLoaded && currentLanguage.Count == 0)
            {
                FoundTranslation = "Translations not loaded yet";
                return false;
            }

            // On success the found text is written straight into the out parameter.
            if (currentLanguage.TryGetValue(key, out FoundTranslation))
            {
                return true;
            }

            FoundTranslation = "Translation not found for " + key;
            return false;
            
        }

        /// <summary>
        /// Lists every language code in the shared table, in the dictionary's enumeration order.
        /// </summary>
        public List<string> GetAvailableLanguages()
        {
            List<string> availableLanguageCodes = new List<string>();
            
            foreach (var item in allData.content)
            {
                availableLanguageCodes.Add(item.Key);
            }

            return availableLanguageCodes;
        }
    }
    
}
