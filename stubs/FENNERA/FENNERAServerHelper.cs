// Stand-in for the maker's game server client (FENNERA.FENNERAServerHelper): there is no server here, so it holds no player
// data: an upload goes nowhere, a sync answers that it failed, and a login check finds nothing and keeps the local data.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENNERA
{
    public class FENNERAServerHelper
    {
        private static FENNERAServerHelper instance;

        public static FENNERAServerHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FENNERAServerHelper();
                }
                return instance;
            }
        }

        static FENNERAServerHelper()
        {
            Engine.Resetting += () => instance = null;
        }

        public bool IsInitialized { get; private set; }

        // How many times the game tried to upload its player data.
        public int UploadAttempts { get; private set; }

        // The comments sent, each with its star count.
        public readonly List<KeyValuePair<string, int>> Comments = new List<KeyValuePair<string, int>>();

        public void Init()
        {
            IsInitialized = true;
        }

        public void SetPlayerDataToServer()
        {
            UploadAttempts++;
        }

        public void SyncPlayerData(Action<bool> callBack)
        {
            if (callBack != null)
            {
                callBack(false);
            }
        }

        public void CheckPlayerDataFromServerWhileLogin(Action<DataExecuteType> callBack)
        {
            if (callBack != null)
            {
                callBack(DataExecuteType.KeyCurrentData);
            }
        }

        public void SendComment(string comment, int starCount)
        {
            Comments.Add(new KeyValuePair<string, int>(comment, starCount));
        }
    }
}
