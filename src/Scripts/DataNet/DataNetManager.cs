namespace DataNet
{
    // The player's identity for the game's data server: the server address and the player id
    // (M_GameData.SetFBID hands on the Facebook id). No server is reached from here.
    public static class DataNetManager
    {
        private static string ServerUrl = string.Empty;
        private static string PlayerID = string.Empty;

        public static void Init(string serverUrl, string playerID)
        {
            ServerUrl = serverUrl;
            PlayerID = playerID;
        }
    }
}
