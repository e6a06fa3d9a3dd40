/*
 * Declares the background music and sound effect enums.
 */
namespace Belravio
{
    namespace Audio
    {
        /// <summary>
        /// BGMの定義
        /// </summary>
        public enum BGM
        {
            /// <summary>
            /// AudioManager casts these members to int and uses that number to index AudioConfig's
            /// clip lists, so their order must match the order of the clips.
            /// </summary>
            bgm_game1,
            bgm_game2,
            bgm_game3,
            bgm_start,
        }

        /// <summary>
        /// SEの定義
        /// </summary>
        public enum SE
        {
            se_block_get,
            se_block_release_inside,
            se_block_release_outside,
            se_game_clear,
            se_hint,
            se_select,
            se_swipe,
        }
    }
}
