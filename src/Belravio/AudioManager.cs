/*
 * Holds a singleton audio manager. When it is initialized, it creates a GameObject that survives
 * scene loads and adds two AudioSources to it, a looping one for background music and one for
 * sound effects. It plays clips from AudioConfig, picking each by its enum index. Fades run as
 * coroutines on a hidden MonoBehaviour, and at most one fade is tracked at a time. Every
 * background music call cancels the running fade first, so two fades never fight over the volume
 * or stop a newer track. The manager must be initialized before use, because the sources only
 * exist after OnInitialize.
 */
using UnityEngine;
using System.Collections;

namespace Belravio
{
    public class AudioManager : ManagerBase<AudioManager>
    {
        public const float DefaultFadeTime = 1.0f;

        AudioSource bgmSource;
        AudioSource seSource;
        /// <summary>
        /// -1 means no track is set; PlayBGM compares against this to skip restarting the same
        /// track.
        /// </summary>
        int currentBGMIndex = -1;
        /// <summary>
        /// Handle of the fade coroutine that is running, or null; cancelCoroutine stops it and
        /// clears it.
        /// </summary>
        Coroutine executeingCoroutine;

        GameObject gameObject;
        /// <summary>
        /// The manager is not a MonoBehaviour, so this component hosts its coroutines.
        /// </summary>
        AudioBehaviour behaviour;

        public enum Type
        {
            BGM,
            SE,
        }

        AudioSource getAudioSource( Type type )
        {
            if( type == Type.SE )
            {
                return seSource;
            }
            return bgmSource;
        }

        bool mute;

        /// <summary>
        /// The setter mutes both sources. The getter returns the cached flag, not the state of
        /// either source.
        /// </summary>
        public bool Mute
        {
            set{
                getAudioSource( Type.BGM ).mute = value;
                getAudioSource( Type.SE ).mute = value;
                mute = value;
            }
            get{
                return mute;
            }
        }

        public override void OnInitialize()
        {
            // Create Gameobject and AudioBehaviour
            gameObject = new GameObject( "~" + GetType().Name );
            Object.DontDestroyOnLoad( gameObject ); // シーンをまたいでもオブジェクトが壊れないようにする
            behaviour = gameObject.AddComponent<AudioManager.AudioBehaviour>();

            bgmSource =  gameObject.AddComponent<AudioSource>();
            // Only the music source loops; sound effects go through PlayOneShot.
            bgmSource.loop = true;
            seSource = gameObject.AddComponent <AudioSource>();

            // An AudioListener is added only when AudioConfig asks for one.
            if( AudioConfig.Instance.CreateAudioListener )
                gameObject.AddComponent<AudioListener>();

            bgmSource.playOnAwake = false;
            seSource.playOnAwake = false;
        }

        /// <summary>
        /// The default type is BGM, and the fade code relies on that when it calls GetVolume and
        /// SetVolume with no arguments.
        /// </summary>
        public float GetVolume( Type type = Type.BGM )
        {
            return getAudioSource( type ).volume;
        }

        public void SetVolume( float volume , Type type = Type.BGM )
        {
            getAudioSource( type ).volume = volume;
        }

        public void PlayBGM( Audio.BGM bgm )
        {
            // 既に流れてるBGMとおなじなら
            if( currentBGMIndex == (int)bgm )
                return;

            // 異なれば停止して再生
            currentBGMIndex = (int)bgm;
            // This cancels any fade-out that is still running. Otherwise that fade would later
            // stop the new track and reset currentBGMIndex.
            cancelCoroutine();
            bgmSource.clip = AudioConfig.Instance.BGM.AudioList[(int)bgm];
            bgmSource.Play();
        }

        public void StopBGM()
        {
            cancelCoroutine();
            bgmSource.Stop();
            bgmSource.clip = null;
            // Clearing the index lets a later PlayBGM start the same track again.
            currentBGMIndex = -1;
        }

        public void PauseBGM()
        {
            cancelCoroutine();
            bgmSource.Pause();
        }

        public void ResumeBGM()
        {
            cancelCoroutine();
            bgmSource.UnPause();
        }

        /// <summary>
        /// StopBGM resets the index, so PlayBGM restarts the track from the beginning even when it
        /// is the same one.
        /// </summary>
        public void ChangeBGM( Audio.BGM bgm )
        {
            StopBGM();
            PlayBGM( bgm );
        }

        /// <summary>
        /// Unlike PlayBGM, there is no same-track check, so a track that is already playing
        /// restarts from the beginning.
        /// </summary>
        public void PlayBGMWithFade( Audio.BGM bgm , float fadeTime = DefaultFadeTime , System.Action onCompleted = null )
        {
            // 再生
            currentBGMIndex = (int)bgm;
            cancelCoroutine();
            bgmSource.clip = AudioConfig.Instance.BGM.AudioList[(int)bgm];
            bgmSource.Play();

            // FadeIn処理: up to the volume set before the fade
            var volume = GetVolume();
            // The target volume was read just above, before it is set to zero here, so the fade
            // returns to the level set before it started.
            SetVolume(0);
            executeingCoroutine = behaviour.StartCoroutine( fadeInBGM( fadeTime , volume , onCompleted) );
        }

        public void StopBGMWithFade( float fadeTime = DefaultFadeTime , System.Action onCompleted = null )
        {
            cancelCoroutine();
            executeingCoroutine = behaviour.StartCoroutine( fadeOutBGM( fadeTime , onCompleted) );
        }

        public void ChangeBGMWithFade( Audio.BGM bgm , float fadeTime = DefaultFadeTime , System.Action onCompleted = null )
        {
            // The new track starts only in the fade-out's completion callback. With the default 1
            // s fade, the change takes about 2 s.
            StopBGMWithFade( fadeTime , () => {
                PlayBGMWithFade( bgm , fadeTime , onCompleted );
            } );
        }

        // 設定したFadeInタイムに従ってしだいにもくひょう音量にする
        IEnumerator fadeInBGM( float fadeTime , float volume , System.Action onCompleted = null )
        {
            var startTime = Time.time;
            // Progress uses scaled Time.time, while the waits use real time. With a fadeTime of 0
            // the loop is skipped and the volume is set straight away.
            while( Time.time < ( startTime + fadeTime ) )
            {
                // Fraction of the fade elapsed, e.g. 0.5 s into a 1 s fade to 1 gives volume 0.5.
                var progress = ( Time.time - startTime ) / fadeTime;
                SetVolume( progress * volume );
                // Updates the volume about 30 times per real second.
                yield return new WaitForSecondsRealtime( 1.0f / 30 );
            }
            SetVolume( volume );
            executeingCoroutine = null;
            onCompleted?.Invoke();
        }

        IEnumerator fadeOutBGM( float fadeTime , System.Action onCompleted = null )
        {
            var startTime = Time.time;
            // Starting from 0.8, the volume is 0.4 halfway through the fade and about 0 at the
            // end.
            var startVolume = bgmSource.volume;
            while( Time.time < ( startTime + fadeTime ) )
            {
                var volume = ( 1.0f - ( Time.time - startTime ) / fadeTime ) * startVolume;
                SetVolume( volume );
                yield return new WaitForSecondsRealtime( 1.0f / 30 );
            }
            // Once stopped, the volume is set back, so the next track plays at it.
            currentBGMIndex = -1;
            bgmSource.Stop();
            SetVolume( startVolume );
            executeingCoroutine = null;
            onCompleted?.Invoke();
        }

        /// <summary>
        /// Does nothing when no fade is running.
        /// </summary>
        void cancelCoroutine(){
            if (executeingCoroutine == null) return;
            behaviour.StopCoroutine( executeingCoroutine );
            executeingCoroutine = null;
        }

        public AudioClip GetPlayingBGMClip()
        {
            return bgmSource.clip;
        }

        public void PlaySE( Audio.SE se )
        {
            var clip = AudioConfig.Instance.SE.AudioList[ (int)se ];
            // PlayOneShot lets several effects overlap on the single source without replacing its
            // clip.
            seSource.PlayOneShot( clip );
        }

        /// <summary>
        /// An empty component, added only so the manager can start and stop coroutines on it.
        /// </summary>
        class AudioBehaviour : MonoBehaviour
        {
        }
    }
}
