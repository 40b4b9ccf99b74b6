/*
 * Turns game and menu events into audio: it schedules one-shot effects so they start on a fixed
 * grid of the main music loop's playback position, drives exposed AudioMixer parameters, and loads
 * skin sound clips ahead of use. Handlers subscribed in EnableListeners receive events from the
 * cube, the terrain colours, the menu flow and the save data, and route them to the scheduling
 * helpers or the mixer setters. Start, restart, pause and menu events reset the tube curve and
 * switch the drums level, while angle events move the tube curve a limited amount per call. Skin
 * sounds are picked through the cube's skin config, which maps a skin id to an index in this
 * component's sound arrays. PreloadSkinSounds should run before those sounds are needed, because
 * the play paths skip any clip that is not yet loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Audio;

namespace CubeTube
{
    public class GameSoundManager : MonoBehaviour
    {
        /// <summary>
        /// Supplies the gameplay events and, through defaultSkinId_ and gameCubeSkinConfig_, the
        /// skin whose sounds are chosen; most skin sound paths dereference it without a null check.
        /// </summary>
        public GameCube gameCube_;
        public GameTerrainColors gameTerrainColors_;
        /// <summary>
        /// Used only as a timing reference: the sync helpers read its playback position, and no
        /// method here calls Play on it.
        /// </summary>
        public AudioSource musicMainLoop_;
        /// <summary>
        /// Every non-null entry is started together by StartMusic.
        /// </summary>
        public AudioSource[] musicLoops_;
        /// <summary>
        /// The exposed parameters "master_volume", "tube_curve" and "drums_volume" are written here
        /// by name, so they must exist in this mixer under exactly those names.
        /// </summary>
        public AudioMixer audioMixer_;
        /// <summary>
        /// Assigned in Start, so Instance returns null to any caller that runs before this
        /// component's Start.
        /// </summary>
        static GameSoundManager instance = null;

        /// <summary>
        /// Written to "master_volume" when GameSave reports sound on; master_volume_off is written
        /// when it reports off.
        /// </summary>
        public float master_volume_on;
        public float master_volume_off;

        /// <summary>
        /// One group of interchangeable sounds per skin sound index; the serializable struct lets
        /// the inspector show an array of arrays.
        /// </summary>
        [Serializable]
        public struct AudioSourceCollection
        {
            public AudioSource[] sounds_;
        }
        /// <summary>
        /// Indexed by the value GetSoundChangeDirection returns for a skin; groups may have
        /// different lengths, which is why the two indices below are clamped before each use.
        /// </summary>
        public AudioSourceCollection[] soundChangeDirection_;
        /// <summary>
        /// Index of the sound to schedule next in the current group; previousChangeDirectionSound_
        /// is the one scheduled last time.
        /// </summary>
        int activeChangeDirectionSound_ = 0;
        int previousChangeDirectionSound_ = 0;

        /// <summary>
        /// Flat pool of colour-change sounds; both indices below range over this array.
        /// </summary>
        public AudioSource[] soundChangeColor_;
        int activeChangeColorSound_ = 0;
        int previousChangeColorSound_ = 0;

        /// <summary>
        /// -10000 acts as "nothing written yet": the step limit in EventChangeCurrentAngle is
        /// skipped while it still holds this value, so the first write jumps straight to its
        /// target.
        /// </summary>
        private float previous_tube_curve = -10000.0f;
        public float tube_curve_min = 0.0f;
        public float tube_curve_max;
        /// <summary>
        /// Largest change of the "tube_curve" value allowed in one EventChangeCurrentAngle call.
        /// </summary>
        public float tube_curve_change_max = 10.0f;

        /// <summary>
        /// Written to "drums_volume" when drums are off; drums_volume_max is written when they are
        /// on.
        /// </summary>
        public float drums_volume_min;
        public float drums_volume_max = 0.0f;

        public AudioSource soundMenuButtonPressed_;
        public AudioSource[] soundStart_;
        public AudioSource[] soundDeath_;
        public AudioSource soundCollideWithCollectableSound_;
	
        /// <summary>
        /// Ascending times in seconds, stepping by 0.24 from 0.000 to 122.640 (512 entries).
        /// GetNextTimeStamp scans it from the start, so the ascending order is required.
        /// </summary>
        private static float[] musicMainLoopTimeStamps_ = new float[] {
            0.000f,
            0.240f,
            0.480f,
            0.720f,
            0.960f,
            1.200f,
            1.440f,
            1.680f,
            1.920f,
            2.160f,
            2.400f,
            2.640f,
            2.880f,
            3.120f,
            3.360f,
            3.600f,
            3.840f,
            4.080f,
            4.320f,
            4.560f,
            4.800f,
            5.040f,
            5.280f,
            5.520f,
            5.760f,
            6.000f,
            6.240f,
            6.480f,
            6.720f,
            6.960f,
            7.200f,
            7.440f,
            7.680f,
            7.920f,
            8.160f,
            8.400f,
            8.640f,
            8.880f,
            9.120f,
            9.360f,
            9.600f,
            9.840f,
            10.080f,
            10.320f,
            10.560f,
            10.800f,
            11.040f,
            11.280f,
            11.520f,
            11.760f,
            12.000f,
            12.240f,
            12.480f,
            12.720f,
            12.960f,
            13.200f,
            13.440f,
            13.680f,
            13.920f,
            14.160f,
            14.400f,
            14.640f,
            14.880f,
            15.120f,
            15.360f,
            15.600f,
            15.840f,
            16.080f,
            16.320f,
            16.560f,
            16.800f,
            17.040f,
            17.280f,
            17.520f,
            17.760f,
            18.000f,
            18.240f,
            18.480f,
            18.720f,
            18.960f,
            19.200f,
            19.440f,
            19.680f,
            19.920f,
            20.160f,
            20.400f,
            20.640f,
            20.880f,
            21.120f,
            21.360f,
            21.600f,
            21.840f,
            22.080f,
            22.320f,
            22.560f,
            22.800f,
            23.040f,
            23.280f,
            23.520f,
            23.760f,
            24.000f,
            24.240f,
            24.480f,
            24.720f,
            24.960f,
            25.200f,
            25.440f,
            25.680f,
            25.920f,
            26.160f,
            26.400f,
            26.640f,
            26.880f,
            27.120f,
            27.360f,
            27.600f,
            27.840f,
            28.080f,
            28.320f,
            28.560f,
            28.800f,
            29.040f,
            29.280f,
            29.520f,
            29.760f,
            30.000f,
            30.240f,
            30.480f,
            30.720f,
            30.960f,
            31.200f,
            31.440f,
            31.680f,
            31.920f,
            32.160f,
            32.400f,
            32.640f,
            32.880f,
            33.120f,
            33.360f,
            33.600f,
            33.840f,
            34.080f,
            34.320f,
            34.560f,
            34.800f,
            35.040f,
            35.280f,
            35.520f,
            35.760f,
            36.000f,
            36.240f,
            36.480f,
            36.720f,
            36.960f,
            37.200f,
            37.440f,
            37.680f,
            37.920f,
            38.160f,
            38.400f,
            38.640f,
            38.880f,
            39.120f,
            39.360f,
            39.600f,
            39.840f,
            40.080f,
            40.320f,
            40.560f,
            40.800f,
            41.040f,
            41.280f,
            41.520f,
            41.760f,
            42.000f,
            42.240f,
            42.480f,
            42.720f,
            42.960f,
            43.200f,
            43.440f,
            43.680f,
            43.920f,
            44.160f,
            44.400f,
            44.640f,
            44.880f,
            45.120f,
            45.360f,
            45.600f,
            45.840f,
            46.080f,
            46.320f,
            46.560f,
            46.800f,
            47.040f,
            47.280f,
            47.520f,
            47.760f,
            48.000f,
            48.240f,
            48.480f,
            48.720f,
            48.960f,
            49.200f,
            49.440f,
            49.680f,
            49.920f,
            50.160f,
            50.400f,
            50.640f,
            50.880f,
            51.120f,
            51.360f,
            51.600f,
            51.840f,
            52.080f,
            52.320f,
            52.560f,
            52.800f,
            53.040f,
            53.280f,
            53.520f,
            53.760f,
            54.000f,
            54.240f,
            54.480f,
            54.720f,
            54.960f,
            55.200f,
            55.440f,
            55.680f,
            55.920f,
            56.160f,
            56.400f,
            56.640f,
            56.880f,
            57.120f,
            57.360f,
            57.600f,
            57.840f,
            58.080f,
            58.320f,
            58.560f,
            58.800f,
            59.040f,
            59.280f,
            59.520f,
            59.760f,
            60.000f,
            60.240f,
            60.480f,
            60.720f,
            60.960f,
            61.200f,
            61.440f,
            61.680f,
            61.920f,
            62.160f,
            62.400f,
            62.640f,
            62.880f,
            63.120f,
            63.360f,
            63.600f,
            63.840f,
            64.080f,
            64.320f,
            64.560f,
            64.800f,
            65.040f,
            65.280f,
            65.520f,
            65.760f,
            66.000f,
            66.240f,
            66.480f,
            66.720f,
            66.960f,
            67.200f,
            67.440f,
            67.680f,
            67.920f,
            68.160f,
            68.400f,
            68.640f,
            68.880f,
            69.120f,
            69.360f,
            69.600f,
            69.840f,
            70.080f,
            70.320f,
            70.560f,
            70.800f,
            71.040f,
            71.280f,
            71.520f,
            71.760f,
            72.000f,
            72.240f,
            72.480f,
            72.720f,
            72.960f,
            73.200f,
            73.440f,
            73.680f,
            73.920f,
            74.160f,
            74.400f,
            74.640f,
            74.880f,
            75.120f,
            75.360f,
            75.600f,
            75.840f,
            76.080f,
            76.320f,
            76.560f,
            76.800f,
            77.040f,
            77.280f,
            77.520f,
            77.760f,
            78.000f,
            78.240f,
            78.480f,
            78.720f,
            78.960f,
            79.200f,
            79.440f,
            79.680f,
            79.920f,
            80.160f,
            80.400f,
            80.640f,
            80.880f,
            81.120f,
            81.360f,
            81.600f,
            81.840f,
            82.080f,
            82.320f,
            82.560f,
            82.800f,
            83.040f,
            83.280f,
            83.520f,
            83.760f,
            84.000f,
            84.240f,
            84.480f,
            84.720f,
            84.960f,
            85.200f,
            85.440f,
            85.680f,
            85.920f,
            86.160f,
            86.400f,
            86.640f,
            86.880f,
            87.120f,
            87.360f,
            87.600f,
            87.840f,
            88.080f,
            88.320f,
            88.560f,
            88.800f,
            89.040f,
            89.280f,
            89.520f,
            89.760f,
            90.000f,
            90.240f,
            90.480f,
            90.720f,
            90.960f,
            91.200f,
            91.440f,
            91.680f,
            91.920f,
            92.160f,
            92.400f,
            92.640f,
            92.880f,
            93.120f,
            93.360f,
            93.600f,
            93.840f,
            94.080f,
            94.320f,
            94.560f,
            94.800f,
            95.040f,
            95.280f,
            95.520f,
            95.760f,
            96.000f,
            96.240f,
            96.480f,
            96.720f,
            96.960f,
            97.200f,
            97.440f,
            97.680f,
            97.920f,
            98.160f,
            98.400f,
            98.640f,
            98.880f,
            99.120f,
            99.360f,
            99.600f,
            99.840f,
            100.080f,
            100.320f,
            100.560f,
            100.800f,
            101.040f,
            101.280f,
            101.520f,
            101.760f,
            102.000f,
            102.240f,
            102.480f,
            102.720f,
            102.960f,
            103.200f,
            103.440f,
            103.680f,
            103.920f,
            104.160f,
            104.400f,
            104.640f,
            104.880f,
            105.120f,
            105.360f,
            105.600f,
            105.840f,
            106.080f,
            106.320f,
            106.560f,
            106.800f,
            107.040f,
            107.280f,
            107.520f,
            107.760f,
            108.000f,
            108.240f,
            108.480f,
            108.720f,
            108.960f,
            109.200f,
            109.440f,
            109.680f,
            109.920f,
            110.160f,
            110.400f,
            110.640f,
            110.880f,
            111.120f,
            111.360f,
            111.600f,
            111.840f,
            112.080f,
            112.320f,
            112.560f,
            112.800f,
            113.040f,
            113.280f,
            113.520f,
            113.760f,
            114.000f,
            114.240f,
            114.480f,
            114.720f,
            114.960f,
            115.200f,
            115.440f,
            115.680f,
            115.920f,
            116.160f,
            116.400f,
            116.640f,
            116.880f,
            117.120f,
            117.360f,
            117.600f,
            117.840f,
            118.080f,
            118.320f,
            118.560f,
            118.800f,
            119.040f,
            119.280f,
            119.520f,
            119.760f,
            120.000f,
            120.240f,
            120.480f,
            120.720f,
            120.960f,
            121.200f,
            121.440f,
            121.680f,
            121.920f,
            122.160f,
            122.400f,
            122.640f
        };
    
        /// <summary>
        /// Set once in Start and never cleared.
        /// </summary>
        public static GameSoundManager Instance { get { return instance; } }

        /// <summary>
        /// Resets the curve, silences drums, subscribes to events and applies the saved volume
        /// before any gameplay event can arrive through the listeners.
        /// </summary>
        void Start()
        {
            instance = this;
            ResetAudioMixer();
            StartDrums(false);
            EnableListeners();
            RefreshVolume();
        }

        /// <summary>
        /// Runs only from EventStartFirstMainMenu, so the loops start once, when the first main
        /// menu opens. Null slots in musicLoops_ are skipped.
        /// </summary>
        void StartMusic()
        {
            for (int i = 0; i < musicLoops_.Length; i++) { 
                if (musicLoops_[i] != null) {
                    musicLoops_[i].Play();
                }
            }
            // Starts loading the currently active skin's clips now so they are likely loaded by
            // the time gameplay events try to play them.
            PreloadSkinSounds(MenuFlow.Instance.mainMenu_.GetCurrentActiveSkinId());
        }

        /// <summary>
        /// Schedules _sound at the next multiple of _musicRate in the music's position. Example
        /// with rate 0.24: music at 10.30 s gives 10.30 % 0.24 = 0.22, so the sound starts 0.02 s
        /// from now. A position exactly on a multiple waits a full 0.24. When the music is not
        /// playing the delay stays 0 and the sound starts at once. Returns false, scheduling
        /// nothing, if any source is null or the guard below blocks it.
        /// </summary>
        public static bool PlaySoundInSync(AudioSource _sound, AudioSource _previousSound, AudioSource _music, float _musicRate)
        {
            if (_sound == null || _previousSound == null || _music == null) { return false; }
            // Blocks a new schedule while the previous sound reports playing but its position has
            // not moved past 0, so two sounds are not queued into the same slot.
            if (_previousSound.isPlaying && _previousSound.time <= 0) { return false; }
            //current music pos
            float currentTimeMusic = 0;
            if (_music.isPlaying)
            {
                // timeSamples divided by the clip's sample rate gives the position in seconds.
                currentTimeMusic = (float)_music.timeSamples / (float)_music.clip.frequency;
                //calculate sync pos
                currentTimeMusic = _musicRate - currentTimeMusic % _musicRate;
            }

            //play sound sync
            _sound.PlayScheduled(AudioSettings.dspTime + currentTimeMusic);
            return true;
        }

        /// <summary>
        /// Linear scan that returns the first stamp at or after _time. Example: 1.30 returns 1.440.
        /// A time past the last stamp wraps to the first entry (0.000 for the main table), and an
        /// empty array returns 0.
        /// </summary>
        public float GetNextTimeStamp(float _time, ref float[] _timeStamps)
        {
            for (int i = 0; i < _timeStamps.Length; i++)
            {
                if(_time <= _timeStamps[i]) {
                    return _timeStamps[i];
                }
            }
            if (_timeStamps.Length > 0) {
                return _timeStamps[0];
            }
            return 0;
        }

        /// <summary>
        /// Same guards and result as PlaySoundInSync, but the start time is the next entry of
        /// _timeStamps rather than a fixed multiple, so sounds line up with the table even where
        /// its spacing is uneven.
        /// </summary>
        public bool PlaySoundInSyncWithTimeStamps(AudioSource _sound, AudioSource _previousSound, AudioSource _music, ref float[] _timeStamps)
        {
            if (_sound == null || _previousSound == null || _music == null) { return false; }
            if (_previousSound.isPlaying && _previousSound.time <= 0) { return false; }
            //current music pos
            float currentTimeMusic = 0;
            if (_music.isPlaying)
            {
                currentTimeMusic = (float)_music.timeSamples / (float)_music.clip.frequency;
                //calculate sync pos
                currentTimeMusic = GetNextTimeStamp(_music.time, ref _timeStamps) - currentTimeMusic;
                // A negative delay means the lookup wrapped to the first stamp past the end of the
                // table, so the remaining clip length is added. Example with a 123.0 s clip at
                // position 122.70: 0 - 122.70 + 123.0 = 0.30 s until the loop restarts.
                if(currentTimeMusic < 0) {
                    currentTimeMusic = _music.clip.length + currentTimeMusic;
                }
            }

            //play sound sync
            _sound.PlayScheduled(AudioSettings.dspTime + currentTimeMusic);
            return true;
        }

        /// <summary>
        /// Volume is re-applied on every enable, so a setting changed while disabled takes effect
        /// when the component is enabled again.
        /// </summary>
        void OnEnable() { RefreshVolume(); EnableListeners(); }
        void OnDisable() { DisableListeners(); }

        /// <summary>
        /// Each source is subscribed only if it exists. The static pause listener on GameCube is
        /// registered inside the gameCube_ check, so it is skipped when no cube is assigned.
        /// DisableListeners must remove exactly the same set, so any handler added here needs a
        /// matching removal there.
        /// </summary>
        public void EnableListeners()
        {
            if (gameCube_ != null)
            {                
                gameCube_.AddChangeDirectionListener(EventChangeDirection);
                gameCube_.AddChangeCurrentAngleListener(EventChangeCurrentAngle);
                gameCube_.AddDieListener(EventDie);
                gameCube_.AddDieFallListener(EventDieFall);
                gameCube_.AddRestartListener(EventRestart);
                GameCube.AddPauseListener(EventPause);
                gameCube_.AddCollideWithCollectableListener(EventCollideWithCollectable);
            }
            if (gameTerrainColors_ != null)
            {
                gameTerrainColors_.AddChangeColorListener(EventChangeColor);
            }

            if (MenuFlow.Instance != null)
            {
                MenuFlow.Instance.AddStartSummaryMenuListener(EventStartSummaryMenu);
                MenuFlow.Instance.AddStartMainMenuListener(EventStartMainMenu);
                MenuFlow.Instance.AddStartFirstMainMenuListener(EventStartFirstMainMenu);
                MenuFlow.Instance.AddMenuButtonPressedListener(EventMenuButtonPressed);
                MenuFlow.Instance.AddMainMenuUnlockSkinListener(EventUnlockSkin);
                MenuFlow.Instance.AddMenuCoinsAddedListener(EventMenuCoinsAdded);
            }
            if (GameSave.Instance != null)
            {
                GameSave.Instance.AddSetSoundOnListener(EventSetSoundOn);
            }
        }

        /// <summary>
        /// Mirrors EnableListeners handler for handler, so that once the component is disabled no
        /// source keeps calling into it.
        /// </summary>
        public void DisableListeners()
        {
            if (gameCube_ != null)
            {
                gameCube_.RemoveChangeDirectionListener(EventChangeDirection);
                gameCube_.RemoveChangeCurrentAngleListener(EventChangeCurrentAngle);
                gameCube_.RemoveDieListener(EventDie);
                gameCube_.RemoveDieFallListener(EventDieFall);
                gameCube_.RemoveRestartListener(EventRestart);
                GameCube.RemovePauseListener(EventPause);
                gameCube_.RemoveCollideWithCollectableListener(EventCollideWithCollectable);
            }
            if (gameTerrainColors_ != null)
            {
                gameTerrainColors_.RemoveChangeColorListener(EventChangeColor);
            }

            if (MenuFlow.Instance != null)
            {
                MenuFlow.Instance.RemoveStartSummaryMenuListener(EventStartSummaryMenu);
                MenuFlow.Instance.RemoveStartMainMenuListener(EventStartMainMenu);
                MenuFlow.Instance.RemoveStartFirstMainMenuListener(EventStartFirstMainMenu);
                MenuFlow.Instance.RemoveMenuButtonPressedListener(EventMenuButtonPressed);
                MenuFlow.Instance.RemoveMainMenuUnlockSkinListener(EventUnlockSkin);
                MenuFlow.Instance.RemoveMenuCoinsAddedListener(EventMenuCoinsAdded);
            }
            if (GameSave.Instance != null)
            {
                GameSave.Instance.RemoveSetSoundOnListener(EventSetSoundOn);
            }
        }

        /// <summary>
        /// Picks one of two fixed mixer values; SetFloat reports false when the parameter is not
        /// exposed, and that result is ignored here.
        /// </summary>
        void RefreshVolume()
        {
            bool soundOn = GameSave.IsSoundOn();
            if (soundOn)
            {
                if (audioMixer_.SetFloat("master_volume", master_volume_on))
                {}
            }
            else
            {
                if (audioMixer_.SetFloat("master_volume", master_volume_off))
                {}   
            }
        }

        void EventSetSoundOn(bool _isSoundOn)
        {
            RefreshVolume();
        }

        /// <summary>
        /// Plays one sound from the current skin's change-direction group, chosen at random without
        /// repeating the one scheduled last. An out-of-range group index or an unloaded clip leaves
        /// it silent and leaves both indices unchanged.
        /// </summary>
        void EventChangeDirection(bool _directionRight)
        {
            int skinId = gameCube_.defaultSkinId_;
            GameCubeSkinConfig gameCubeSkinConfig = gameCube_.gameCubeSkinConfig_;
            int soundIndexSkin = gameCubeSkinConfig.GetSoundChangeDirection(skinId);
            if (soundIndexSkin < 0 || soundIndexSkin >= soundChangeDirection_.Length) { return; }

            // The previous call may have used a longer group from another skin, so out-of-range
            // indices fall back to 0 instead of indexing past this group's end.
            if (activeChangeDirectionSound_ >= soundChangeDirection_[soundIndexSkin].sounds_.Length) {activeChangeDirectionSound_ = 0;}
            if (previousChangeDirectionSound_ >= soundChangeDirection_[soundIndexSkin].sounds_.Length) {previousChangeDirectionSound_ = 0;}

            if (soundChangeDirection_[soundIndexSkin].sounds_[activeChangeDirectionSound_].clip.loadState != AudioDataLoadState.Loaded) { return; }

            if (PlaySoundInSyncWithTimeStamps(soundChangeDirection_[soundIndexSkin].sounds_[activeChangeDirectionSound_], soundChangeDirection_[soundIndexSkin].sounds_[previousChangeDirectionSound_], musicMainLoop_, ref musicMainLoopTimeStamps_))
            {
                previousChangeDirectionSound_ = activeChangeDirectionSound_;
                // Random.Range with integer arguments excludes the upper bound. On a repeat the
                // index moves one step and wraps. Example with 3 sounds: previous 2, random 2
                // gives (2+1)%3 = 0. With a single sound the result is always 0.
                activeChangeDirectionSound_ = UnityEngine.Random.Range(0, soundChangeDirection_[soundIndexSkin].sounds_.Length);
                if(activeChangeDirectionSound_ == previousChangeDirectionSound_) {
                    activeChangeDirectionSound_++;
                    activeChangeDirectionSound_%=soundChangeDirection_[soundIndexSkin].sounds_.Length;
                }
            }
        }

        /// <summary>
        /// Ignores colour events that happen during the summary, and events where the colour did
        /// not change. Other colour changes are scheduled on a fixed 0.24 s grid of the music
        /// rather than on the time-stamp table.
        /// </summary>
        void EventChangeColor(int _colorId, int _previousColorId, bool _summary)
        {
            if(_summary) { return; }
            if(_colorId == _previousColorId) { return; }

            float time = 0.24f;
            if (PlaySoundInSync(soundChangeColor_[activeChangeColorSound_], soundChangeColor_[previousChangeColorSound_], musicMainLoop_, time))
            {
                previousChangeColorSound_ = activeChangeColorSound_;
                // With one sound the index stays 0. Otherwise the same no-repeat rule as for
                // direction sounds applies, e.g. 2 sounds, previous 0, random 0 gives 1.
                if(soundChangeColor_.Length > 1) {
                    activeChangeColorSound_ = UnityEngine.Random.Range(0, soundChangeColor_.Length);
                    if(activeChangeColorSound_ == previousChangeColorSound_) {
                        activeChangeColorSound_++;
                        activeChangeColorSound_%=soundChangeColor_.Length;
                    }
                }
            }
        }

        void EventNearMiss(int _nearMissDistance, int _nearMissLength)
        {}

        /// <summary>
        /// Maps the target angle's magnitude into the range between _angleMin and _angleMax.
        /// Example: min 10, max 50, target -30 gives |(30-10)/40| = 0.5, the midpoint between
        /// tube_curve_min and tube_curve_max. Mathf.Lerp clamps n to 0..1, and a zero-width range
        /// keeps n at 0. The mixer is written only when the value changes.
        /// </summary>
        public void EventChangeCurrentAngle(float _currentAngle, float _currentAngleTarget, float _angleMin, float _angleMax)
        {
            float n = 0;
            if(_angleMax-_angleMin != 0) {
                n = Mathf.Abs((Mathf.Abs(_currentAngleTarget)-_angleMin)/(_angleMax-_angleMin));
            }
            float current_tube_curve = Mathf.Lerp(tube_curve_min, tube_curve_max, n);

            if(previous_tube_curve != current_tube_curve) {
                // Limits each step to tube_curve_change_max. Example: previous 0, target 25, limit
                // 10 writes 10, and later calls keep moving toward the target. The sentinel check
                // lets the very first value through unlimited.
                if(Mathf.Abs(previous_tube_curve - current_tube_curve) > tube_curve_change_max && previous_tube_curve > -10000.0f) {
                    if(previous_tube_curve < current_tube_curve) {
                        current_tube_curve = previous_tube_curve + tube_curve_change_max;
                    } else {
                        current_tube_curve = previous_tube_curve - tube_curve_change_max;
                    }
                }
                previous_tube_curve = current_tube_curve;
                if (audioMixer_.SetFloat("tube_curve", current_tube_curve))
                {}
            }
        }

        /// <summary>
        /// Switches "drums_volume" between its two configured levels. The mixer is written on every
        /// call, even when the level is already set.
        /// </summary>
        void StartDrums(bool _startDrums)
        {
            if(_startDrums) {
                if (audioMixer_.SetFloat("drums_volume", drums_volume_max))
                {}
            } else {
                if (audioMixer_.SetFloat("drums_volume", drums_volume_min))
                {}
            }
        }

        /// <summary>
        /// Returns "tube_curve" to its minimum and caches that value. Later angle events then step
        /// up from the minimum under the rate limit instead of jumping.
        /// </summary>
        void ResetAudioMixer()
        {
            float current_tube_curve = tube_curve_min;
            if(previous_tube_curve != current_tube_curve) {
                previous_tube_curve = current_tube_curve;
                if (audioMixer_.SetFloat("tube_curve", current_tube_curve))
                {}
            }
        }

        /// <summary>
        /// Drums go off while paused and back on when play resumes; the tube curve resets either
        /// way.
        /// </summary>
        void EventPause(bool _pauseStart)
        {
            ResetAudioMixer();
            StartDrums(!_pauseStart);
        }

        /// <summary>
        /// Both death events share one sound path.
        /// </summary>
        void EventDie()
        {
            PlayDeathSound();
        }

        void EventDieFall()
        {
            PlayDeathSound();
        }

        /// <summary>
        /// Order matters only within the mixer: the curve is reset and drums raised before the
        /// start sound is scheduled on the music grid.
        /// </summary>
        void EventRestart()
        {
            ResetAudioMixer();
            StartDrums(true);
            PlayStartSound();
        }

        void EventStartSummaryMenu()
        {
            ResetAudioMixer();
            StartDrums(false);
        }

        void EventStartMainMenu()
        {
            ResetAudioMixer();
            StartDrums(false);
        }

        /// <summary>
        /// Played immediately with Play, not aligned to the music like the gameplay sounds.
        /// </summary>
        void EventMenuButtonPressed()
        {
            if (soundMenuButtonPressed_ != null)
            {
                soundMenuButtonPressed_.Play();
            }
        }

        /// <summary>
        /// Plays the unlocked skin's death sound, not the current skin's, and only if that clip is
        /// already loaded; nothing here starts loading it.
        /// </summary>
        void EventUnlockSkin(int _skinId)
        {
            GameCubeSkinConfig gameCubeSkinConfig = gameCube_.gameCubeSkinConfig_;
            int soundIndex = gameCubeSkinConfig.GetSoundDeath(_skinId);
            if (soundIndex < 0 || soundIndex >= soundDeath_.Length) { return; }

            if (soundDeath_[soundIndex].clip.loadState != AudioDataLoadState.Loaded) { return; }

            // The same source is passed as both sound and previous sound, so it is not scheduled
            // again while it is still waiting at position 0.
            if (PlaySoundInSyncWithTimeStamps(soundDeath_[soundIndex], soundDeath_[soundIndex], musicMainLoop_, ref musicMainLoopTimeStamps_))
            {}
        }

        //returns True when all the sounds have been loaded
        public bool IsPreloadSkinSoundsFinished(int _skinId)
        {
            // Each if(true) block only scopes its own soundIndexSkin. A sound index outside its
            // array is treated as nothing to wait for, and the first clip not in the Loaded state
            // ends the check with false.
            GameCubeSkinConfig gameCubeSkinConfig = gameCube_.gameCubeSkinConfig_;
            if(true)
            {
                int soundIndexSkin = gameCubeSkinConfig.GetSoundStart(_skinId);
                if (soundIndexSkin < 0 || soundIndexSkin >= soundStart_.Length) { }
                else
                {
                    if (soundStart_[soundIndexSkin].clip.loadState != AudioDataLoadState.Loaded) { return false; }
                }
            }
            if(true)
            {
                int soundIndexSkin = gameCubeSkinConfig.GetSoundDeath(_skinId);
                if (soundIndexSkin < 0 || soundIndexSkin >= soundDeath_.Length) { }
                else
                {
                    if (soundDeath_[soundIndexSkin].clip.loadState != AudioDataLoadState.Loaded) { return false; }
                }
            }
            if(true)
            {
                int soundIndexSkin = gameCubeSkinConfig.GetSoundChangeDirection(_skinId);
                if (soundIndexSkin < 0 || soundIndexSkin >= soundChangeDirection_.Length) { }
                else
                {
                    for (int i = 0; i < soundChangeDirection_[soundIndexSkin].sounds_.Length; i++)
                    {
                        if (soundChangeDirection_[soundIndexSkin].sounds_[i].clip.loadState != AudioDataLoadState.Loaded) { return false; }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Calls LoadAudioData only for clips in the Unloaded state, so clips that are already
        /// loading or loaded are left as they are. Index rules match IsPreloadSkinSoundsFinished,
        /// and it returns at once without waiting for loads to finish.
        /// </summary>
        public void PreloadSkinSounds(int _skinId)
        {
            GameCubeSkinConfig gameCubeSkinConfig = gameCube_.gameCubeSkinConfig_;
            if(true)
            {
                int soundIndexSkin = gameCubeSkinConfig.GetSoundStart(_skinId);
                if (soundIndexSkin < 0 || soundIndexSkin >= soundStart_.Length) { }
                else
                {
                    if (soundStart_[soundIndexSkin].clip.loadState == AudioDataLoadState.Unloaded) { soundStart_[soundIndexSkin].clip.LoadAudioData(); }
                }
            }
            if(true)
            {
                int soundIndexSkin = gameCubeSkinConfig.GetSoundChangeDirection(_skinId);
                if (soundIndexSkin < 0 || soundIndexSkin >= soundChangeDirection_.Length) { }
                else
                {
                    for (int i = 0; i < soundChangeDirection_[soundIndexSkin].sounds_.Length; i++)
                    {
                        if (soundChangeDirection_[soundIndexSkin].sounds_[i].clip.loadState == AudioDataLoadState.Unloaded) { soundChangeDirection_[soundIndexSkin].sounds_[i].clip.LoadAudioData(); }
                    }
                }
            }
            if(true)
            {
                int soundIndexSkin = gameCubeSkinConfig.GetSoundDeath(_skinId);
                if (soundIndexSkin < 0 || soundIndexSkin >= soundDeath_.Length) { }
                else
                {
                    if (soundDeath_[soundIndexSkin].clip.loadState == AudioDataLoadState.Unloaded) { soundDeath_[soundIndexSkin].clip.LoadAudioData(); }
                }
            }
        }

        /// <summary>
        /// Uses the cube's current skin, and skips silently if its clip is not yet loaded.
        /// </summary>
        void PlayStartSound()
        {
            int skinId = gameCube_.defaultSkinId_;
            GameCubeSkinConfig gameCubeSkinConfig = gameCube_.gameCubeSkinConfig_;
            int soundIndexSkin = gameCubeSkinConfig.GetSoundStart(skinId);
            if (soundIndexSkin < 0 || soundIndexSkin >= soundStart_.Length) { return; }

            if (soundStart_[soundIndexSkin].clip.loadState != AudioDataLoadState.Loaded) { return; }

            if (PlaySoundInSyncWithTimeStamps(soundStart_[soundIndexSkin], soundStart_[soundIndexSkin], musicMainLoop_, ref musicMainLoopTimeStamps_))
            {}
        }

        /// <summary>
        /// Shared by both death events. It follows the same skin lookup and load check as
        /// PlayStartSound.
        /// </summary>
        void PlayDeathSound()
        {
            int skinId = gameCube_.defaultSkinId_;
            GameCubeSkinConfig gameCubeSkinConfig = gameCube_.gameCubeSkinConfig_;
            int soundIndexSkin = gameCubeSkinConfig.GetSoundDeath(skinId);
            if (soundIndexSkin < 0 || soundIndexSkin >= soundDeath_.Length) { return; }

            if (soundDeath_[soundIndexSkin].clip.loadState != AudioDataLoadState.Loaded) { return; }

            if (PlaySoundInSyncWithTimeStamps(soundDeath_[soundIndexSkin], soundDeath_[soundIndexSkin], musicMainLoop_, ref musicMainLoopTimeStamps_))
            {}
        }

        /// <summary>
        /// Unlike the skin sounds, this path has no load-state check, only a null check.
        /// </summary>
        void PlayCollideWithCollectableSound()
        {
            if (soundCollideWithCollectableSound_ != null)
            {
                if (PlaySoundInSyncWithTimeStamps(soundCollideWithCollectableSound_, soundCollideWithCollectableSound_, musicMainLoop_, ref musicMainLoopTimeStamps_))
                {}
            }
        }

        void EventCollideWithCollectable()
        {
            PlayCollideWithCollectableSound();
        }

        /// <summary>
        /// Music starts first; the mixer is then reset, drums silenced and volume re-applied for
        /// the menu state.
        /// </summary>
        void EventStartFirstMainMenu()
        {
            StartMusic();
            ResetAudioMixer();
            StartDrums(false);
            RefreshVolume();
        }

        /// <summary>
        /// Uses the same collectable sound and music-grid timing as collisions during play.
        /// </summary>
        void EventMenuCoinsAdded()
        {
            if (soundCollideWithCollectableSound_ != null)
            {
                if (PlaySoundInSyncWithTimeStamps(soundCollideWithCollectableSound_, soundCollideWithCollectableSound_, musicMainLoop_, ref musicMainLoopTimeStamps_))
                {}
            }
        }
    }
}
