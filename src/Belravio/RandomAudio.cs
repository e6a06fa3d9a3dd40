/*
 * Picks one of the three game tracks at random.
 */
namespace Belravio{
    public class RandomAudio
    {
        static Audio.BGM[] bgms = new Audio.BGM[]{
            Audio.BGM.bgm_game1, Audio.BGM.bgm_game2, Audio.BGM.bgm_game3
        };

        /// <summary>
        /// Gets a random BGM.
        /// </summary>
        /// <value>The BGM.</value>
        public static Audio.BGM BGM
        {
            get{
                // The int overload of Range excludes its upper bound, giving 0 to 2, so bgm_start
                // is never picked.
                var i = UnityEngine.Random.Range( 0 , bgms.Length );
                return bgms[i];
            }
        }
    }
}
