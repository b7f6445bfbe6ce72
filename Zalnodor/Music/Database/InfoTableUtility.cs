namespace Zalnodor.Music.Database
{
    /// <summary>
    /// T_INFO・T_SONGATTのAMG情報の値
    /// </summary>
    public static class InfoTableUtility
    {
        /// <summary>
        /// 曲のAMG情報の確認の状態(T_SONGATT 1004/1のINT_VALUE1)
        /// </summary>
        public enum ModeAMG
        {
            NoCheck = 0,
            Specified = 1,
        }

        /// <summary>
        /// T_INFO 1004のATT_SUB_ID
        /// </summary>
        public enum SubIdAMG
        {
            Album = 1,
            Artist = 2,
        }
    }
}
