/*
 * Plays background music, sound effects and voices from one persistent object. Awake creates one
 * music source plus pools of sixteen effect sources and sixteen voice sources, and it loads every
 * effect clip from Resources up front. Music clips are loaded only when PlayBGM asks for one.
 * Effects and voices play on the first idle source in their pool, and each frame Update copies the
 * mute flag and per-category volumes from the shared SoundVolume onto every source, so the setters
 * only change that object. PlayBGM stores the loop flag before loading because LoadCallback
 * applies it when it starts playback.
 */
using UnityEngine;


/// <summary>
/// サウンド管理クラス
/// </summary>
public class SoundManager : MonoBehaviour {
    protected static SoundManager instance;

    /// <summary>
    /// Shared settings that Update reads each frame. SetVolumeBGM and SetVolumeSE write here;
    /// because the field is public, its mute flag and voice volume can also be written directly.
    /// </summary>
    public SoundVolume volume = new SoundVolume();

    // サウンドソース
    private AudioSource BGMsource;
    /// <summary>
    /// Fixed pools: at most sixteen effects and sixteen voices can sound at once. A request made
    /// while every source in the pool is busy is dropped.
    /// </summary>
    private AudioSource[] SEsources = new AudioSource[16];
    private AudioSource[] VoiceSources = new AudioSource[16];

    // サウンドデータ
    public AudioClip BGM;
    /// <summary>
    /// Indexed by the integer value of SE_LIST. _LoadSE replaces this array during Awake.
    /// </summary>
    public AudioClip[] SE;
    /// <summary>
    /// Indexed by the int passed to PlayVoice; nothing in this class fills it.
    /// </summary>
    public AudioClip[] Voice;

    private bool m_bBgmLoading;
    /// <summary>
    /// Loop setting from the last PlayBGM call, which LoadCallback copies onto the music source.
    /// </summary>
    private bool m_bBgmLoopFlag;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static SoundManager Instance {
        // Found once with FindObjectOfType and cached. When no SoundManager exists, it logs an
        // error, returns null and searches again on the next access.
        get {
            if (instance == null) {
                instance = (SoundManager)FindObjectOfType(typeof(SoundManager));

                if (instance == null) {
                    DebugLog.LogError("SoundManager Instance Error");
                }
            }
            return instance;
        }
    }

    void Awake() {
        // 既にあるなら消えます。
        GameObject[] gos = GameObject.FindGameObjectsWithTag("SoundManager");
        // A second object with the SoundManager tag destroys itself. Destroy is deferred to the
        // end of the frame, so the sources below are still added to the duplicate and its effects
        // are still loaded.
        if (gos.Length > 1) {
            Destroy(this.gameObject);
        } else {
            DontDestroyOnLoad(this.gameObject);
        }

        BGMsource = gameObject.AddComponent<AudioSource>();
        // LoadCallback overwrites this loop setting with m_bBgmLoopFlag whenever music starts.
        BGMsource.loop = true;

        // Every pooled source sits on this same GameObject, so the pools persist with it across
        // scenes.
        for (int i = 0; i < this.SEsources.Length; i++) {
            this.SEsources[i] = gameObject.AddComponent<AudioSource>();
        }

        // _LoadSE below loads every effect synchronously, so PlaySE has clips as soon as Awake
        // ends. Voice clips are not loaded here.
        for (int i = 0; i < VoiceSources.Length; i++) {
            VoiceSources[i] = gameObject.AddComponent<AudioSource>();
        }

        // サウンドデータ読み込み
        _LoadSE();
    }

    void Update() {
        // Runs every frame, so any change to volume, including a direct field write, reaches all
        // thirty-three sources by the next frame. Mute applies to every source alike.
        BGMsource.mute = volume.Mute;
        foreach (AudioSource source in this.SEsources) {
            source.mute = volume.Mute;
        }
        foreach (AudioSource source in VoiceSources) {
            source.mute = volume.Mute;
        }

        // Music uses volume.BGM, the effect pool uses volume.SE and the voice pool uses
        // volume.Voice. No range check is made here.
        BGMsource.volume = volume.BGM;
        foreach (AudioSource source in this.SEsources) {
            source.volume = volume.SE;
        }
        foreach (AudioSource source in VoiceSources) {
            source.volume = volume.Voice;
        }
    }

    /// <summary>
    /// BGMの再生
    /// </summary>
    /// <param name="eIndex">指定したいBGMのID</param>
    public void PlayBGM(BGM_LIST eIndex, bool bLoop = true) {
        int index = (int)eIndex;

        // Accepts indices 0 to 7, matching the eight tracks mapped in _LoadBGM; any other index is
        // ignored.
        if (0 > index || 8 <= index) {
            return;
        }

        // 現在再生中のBGMがあれば処理しない
        if (this.BGMsource.clip != null && this.BGMsource.clip == this.BGM) {
            // LoadCallback sets BGM and BGMsource.clip to the same clip, so this returns whenever
            // a track is loaded and StopBGM has not cleared it, whatever eIndex is given.
            return;
        }

        // 再生中のBGMを停止する
        BGMsource.Stop();

        m_bBgmLoading = true;
        // The loop flag has to be stored before _LoadBGM runs, because the load ends in
        // LoadCallback, which reads the flag when it starts playback.
        m_bBgmLoopFlag = bLoop;

        _LoadBGM(eIndex);
    }

    /// <summary>
    /// BGMの停止
    /// </summary>
    public void StopBGM() {
        BGMsource.Stop();
        // Clearing the clip lets the next PlayBGM pass its already-playing check and load again.
        BGMsource.clip = null;
    }

    /// <summary>
    /// BGMボリューム設定
    /// </summary>
    /// <param name="fValue">0.0 から 1.0 の間のボリューム</param>
    public void SetVolumeBGM(float fValue) {
        // Only stores the value; Update applies it to the music source on the next frame.
        this.volume.BGM = fValue;
    }

    /// <summary>
    /// SEの再生
    /// </summary>
    /// <param name="eIndex">指定したいSEのID</param>
    public void PlaySE(SE_LIST eIndex, bool bFlag = false) {
        int index = (int)eIndex;

        // Out-of-range IDs, including SE_LIST.MAX itself, are ignored because SE has exactly MAX
        // entries.
        if (0 > index || this.SE.Length <= index) {
            return;
        }

        foreach (AudioSource source in this.SEsources) {
            // Takes the first idle source in pool order. A source looped through bFlag stays
            // playing and holds its slot until StopSE stops it.
            if (false == source.isPlaying) {
                source.clip = this.SE[index];
                source.Play();
                source.loop = bFlag;
                return;
            }
        }
    }

    /// <summary>
    /// SEの停止
    /// </summary>
    public void StopSE() {
        // Stops and clears every effect source, looping or not.
        foreach (AudioSource source in this.SEsources) {
            source.Stop();
            source.clip = null;
        }
    }

    /// <summary>
    /// SEの停止
    /// </summary>
    public void StopSE(SE_LIST eIndex) {
        int index = (int)eIndex;

        if (0 > index || this.SE.Length <= index) {
            return;
        }

        foreach (AudioSource source in this.SEsources) {
            // Stops only the first playing source that holds this clip; other copies of the same
            // effect keep playing.
            if (source.isPlaying) {
                if (source.clip == SE[index]) {
                    source.Stop();
                    source.clip = null;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// SEボリューム設定
    /// </summary>
    /// <param name="fValue">0.0 から 1.0 の間のボリューム</param>
    public void SetVolumeSE(float fValue) {
        // Only stores the value; Update applies it to the effect pool on the next frame.
        volume.SE = fValue;
    }

    /// <summary>
    /// 音声の再生
    /// </summary>
    /// <param name="index">指定したい音声のID</param>
    public void PlayVoice(int index) {
        // Voices have no enum; the index is checked only against the length of the Voice array.
        if (0 > index || Voice.Length <= index) {
            return;
        }

        // Voices play once. Loop is never set on these sources, so each frees its slot when its
        // clip ends.
        foreach (AudioSource source in VoiceSources) {
            if (false == source.isPlaying) {
                source.clip = Voice[index];
                source.Play();
                return;
            }
        }
    }

    /// <summary>
    /// 音声の停止
    /// </summary>
    public void StopVoice() {
        // Stops every voice source and clears its clip.
        foreach (AudioSource source in VoiceSources) {
            source.Stop();
            source.clip = null;
        }
    }

    //----------------
    // 以下 内部処理
    //----------------

    private AudioClip _LoadBGM(BGM_LIST eBgmID) {
        string strFilePath = string.Empty;
        AudioClip bgm = null;

        // Maps each of the eight BGM_LIST values to a file under Resources/Sound/Bgm. Some file
        // names differ from the enum names: EDIT_02 loads qrpg_bgm_quest02 and BATTLE_02 loads
        // qrpg_bgm_boss01.
        switch (eBgmID) {
            case BGM_LIST.TITLE:
                strFilePath = "qrpg_bgm_title";
                break;
            case BGM_LIST.EDIT_01:
                strFilePath = "qrpg_bgm_edit_01";
                break;
            case BGM_LIST.EDIT_02:
                strFilePath = "qrpg_bgm_quest02";
                break;
            case BGM_LIST.SELECT_01:
                strFilePath = "qrpg_bgm_select_01";
                break;
            case BGM_LIST.BATTLE_01:
                strFilePath = "qrpg_bgm_battle_01";
                break;
            case BGM_LIST.BATTLE_02:
                strFilePath = "qrpg_bgm_boss01";
                break;
            case BGM_LIST.WIN:
                strFilePath = "qrpg_bgm_questclear";
                break;
            case BGM_LIST.LOSE:
                strFilePath = "qrpg_bgm_gameover";
                break;
            default:
                break;
        }
        // BGM is cleared before the load, and LoadCallback assigns it again.
        BGM = null;
        // Resources.Load is synchronous, so the clip is ready when LoadCallback runs on the next
        // line. The cast throws if the asset is not an AudioClip and passes null through when
        // nothing loads.
        bgm = (AudioClip)Resources.Load("Sound/Bgm/" + strFilePath);
        // LoadCallback ignores its first argument, so null is passed.
        this.LoadCallback(null, bgm);
        // PlayBGM ignores this return value.
        return bgm;
    }


    public void LoadCallback(UnityEngine.Object obj, UnityEngine.Object pData) {
        // Only pData is used. The same clip goes into both BGM and the music source, and PlayBGM's
        // already-playing check compares the two.
        this.BGM = (AudioClip)pData;
        this.BGMsource.clip = this.BGM;
        // Applies the loop flag that PlayBGM stored, replacing the loop setting from Awake.
        this.BGMsource.loop = m_bBgmLoopFlag;
        BGMsource.Play();
    }

    private void _LoadSE() {
        // Index i is cast straight to SE_LIST.
        this.SE = new AudioClip[(int)SE_LIST.MAX];

        // The array length equals SE_LIST.MAX, so slot i holds the clip for enum value i. That is
        // how PlaySE and StopSE can index it with (int)eIndex. Every clip is loaded here, before
        // any effect can play.
        for (int i = 0; i < (int)SE_LIST.MAX; ++i) {
            this.SE[i] = _LoadSE((SE_LIST)i);
        }
    }


    /// <summary>
    /// Maps one effect ID to its full Resources path. Several files are named differently from
    /// their IDs: SYS_PURCHASE loads qrpg_sys_yes, ACTION_MAID loads qrpg_action_maestro and
    /// EFFECT_HERO_CALL loads qrpg_effect_herosumon. Search by path when renaming assets.
    /// </summary>
    private AudioClip _LoadSE(SE_LIST eSeID) {
        string strFilePath = string.Empty;
        switch (eSeID) {
            case SE_LIST.ACTION_ARCHER:
                strFilePath = "Sound/SE/qrpg_action_archer";
                break;
            case SE_LIST.ACTION_ARCHER_B:
                strFilePath = "Sound/SE/qrpg_action_archer_b";
                break;
            case SE_LIST.ACTION_HIT1:
                strFilePath = "Sound/SE/qrpg_action_hit1";
                break;
            case SE_LIST.ACTION_HIT2:
                strFilePath = "Sound/SE/qrpg_action_hit2";
                break;
            case SE_LIST.ACTION_HIT3:
                strFilePath = "Sound/SE/qrpg_action_hit3";
                break;
            case SE_LIST.ACTION_USESKILL:
                strFilePath = "Sound/SE/qrpg_action_useskill";
                break;
            case SE_LIST.ACTION_WEAPON:
                strFilePath = "Sound/SE/qrpg_action_weapon";
                break;
            case SE_LIST.ATTACK_UNITSELECT:
                strFilePath = "Sound/SE/qrpg_attack_unitselect";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_DARK01:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_dark01";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_DARK02:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_dark02";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_DARK03:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_dark03";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_FIRE01:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_fire01";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_FIRE02:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_fire02";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_FIRE03:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_fire03";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_LIGHT02:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_light02";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_LIGHT03:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_light03";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_WATER01:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_water01";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_WATER02:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_water02";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_WATER03:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_water03";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_WOOD01:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_wood01";
                break;
            case SE_LIST.EFFECT_ATTACKEFFECT_WOOD03:
                strFilePath = "Sound/SE/qrpg_effect_attackeffect_wood03";
                break;
            case SE_LIST.EFFECT_CANNIBAL:
                strFilePath = "Sound/SE/qrpg_effect_cannibal";
                break;
            case SE_LIST.EFFECT_CANNON:
                strFilePath = "Sound/SE/qrpg_effect_cannon";
                break;
            case SE_LIST.EFFECT_COLLAPSE:
                strFilePath = "Sound/SE/qrpg_effect_collapse";
                break;
            case SE_LIST.EFFECT_DESTRUCTION:
                strFilePath = "Sound/SE/qrpg_effect_destruction";
                break;
            case SE_LIST.EFFECT_EXATTACK:
                strFilePath = "Sound/SE/qrpg_effect_exattack";
                break;
            case SE_LIST.EFFECT_FIRE:
                strFilePath = "Sound/SE/qrpg_effect_fire";
                break;
            case SE_LIST.EFFECT_HEAL:
                strFilePath = "Sound/SE/qrpg_effect_heal";
                break;
            case SE_LIST.EFFECT_HERO_CALL:
                strFilePath = "Sound/SE/qrpg_effect_herosumon";
                break;
            case SE_LIST.EFFECT_ITEMGET:
                strFilePath = "Sound/SE/qrpg_effect_itemget";
                break;
            case SE_LIST.EFFECT_POWERDOWN:
                strFilePath = "Sound/SE/qrpg_effect_powerdown";
                break;
            case SE_LIST.EFFECT_POWERUP:
                strFilePath = "Sound/SE/qrpg_effect_powerup";
                break;
            case SE_LIST.EFFECT_SHAKE:
                strFilePath = "Sound/SE/qrpg_effect_shake";
                break;
            case SE_LIST.EFFECT_SHELL:
                strFilePath = "Sound/SE/qrpg_effect_shell";
                break;
            case SE_LIST.EFFECT_STONE:
                strFilePath = "Sound/SE/qrpg_effect_stone";
                break;
            case SE_LIST.QEVENT_BOSSATTACK_NULL:
                strFilePath = "Sound/SE/qrpg_qevent_bossattack_null";
                break;
            case SE_LIST.SLOT_SPIN:
                strFilePath = "Sound/SE/qrpg_slot_spin";
                break;
            case SE_LIST.SLOT_START:
                strFilePath = "Sound/SE/qrpg_slot_start";
                break;
            case SE_LIST.SLOT_STOP:
                strFilePath = "Sound/SE/qrpg_slot_stop";
                break;
            case SE_LIST.SYS_CANCEL:
                strFilePath = "Sound/SE/qrpg_sys_cancel";
                break;
            case SE_LIST.SYS_ENTER:
                strFilePath = "Sound/SE/qrpg_sys_enter";
                break;
            case SE_LIST.SYS_PURCHASE:
                strFilePath = "Sound/SE/qrpg_sys_yes";
                break;
            case SE_LIST.SYS_EDHIT_CANCEL:
                strFilePath = "Sound/SE/qrpg_sys_edit_cancel";
                break;
            case SE_LIST.SYS_MESSAGE_SKIP:
                strFilePath = "Sound/SE/qrpg_sys_mes_enter";
                break;
            case SE_LIST.ACTION_CAST_A:
                strFilePath = "Sound/SE/qrpg_action_mage_a02";
                break;
            case SE_LIST.ACTION_CAST_B:
                strFilePath = "Sound/SE/qrpg_action_mage_b02";
                break;
            case SE_LIST.ACTION_CARBUNCLE:
                strFilePath = "Sound/SE/qrpg_action_carbuncle";
                break;
            case SE_LIST.ACTION_DEATH_F1:
                strFilePath = "Sound/SE/qrpg_action_death_f1";
                break;
            case SE_LIST.ACTION_DEATH_F2:
                strFilePath = "Sound/SE/qrpg_action_death_f2";
                break;
            case SE_LIST.ACTION_DEATH_M1_1:
                strFilePath = "Sound/SE/qrpg_action_death_m1_1";
                break;
            case SE_LIST.ACTION_DEATH_M1_2:
                strFilePath = "Sound/SE/qrpg_action_death_m1_2";
                break;
            case SE_LIST.ACTION_DEATH_M1_3:
                strFilePath = "Sound/SE/qrpg_action_death_m1_3";
                break;
            case SE_LIST.ACTION_DEATH_M2:
                strFilePath = "Sound/SE/qrpg_action_death_m2";
                break;
            case SE_LIST.ACTION_DRAGNER:
                strFilePath = "Sound/SE/qrpg_action_dragner";
                break;
            case SE_LIST.ACTION_FAIRY:
                strFilePath = "Sound/SE/qrpg_action_fairy";
                break;
            case SE_LIST.ACTION_GOLEM:
                strFilePath = "Sound/SE/qrpg_action_golem";
                break;
            case SE_LIST.ACTION_HERO_A:
                strFilePath = "Sound/SE/qrpg_effect_skill_attack_a";
                break;
            case SE_LIST.ACTION_HERO_B:
                strFilePath = "Sound/SE/qrpg_effect_skill_attack_b";
                break;
            case SE_LIST.ACTION_HERO_H:
                strFilePath = "Sound/SE/qrpg_effect_skill_attack_h";
                break;
            case SE_LIST.ACTION_HERO_R:
                strFilePath = "Sound/SE/qrpg_effect_skill_attack_r";
                break;
            case SE_LIST.ACTION_KNIGHT:
                strFilePath = "Sound/SE/qrpg_action_knight";
                break;
            case SE_LIST.ACTION_MAID:
                strFilePath = "Sound/SE/qrpg_action_maestro";
                break;
            case SE_LIST.ACTION_SACCUBUS:
                strFilePath = "Sound/SE/qrpg_action_saccubus";
                break;
            case SE_LIST.ACTION_SACCUBUS_A:
                strFilePath = "Sound/SE/qrpg_action_saccubus_a";
                break;
            case SE_LIST.ACTION_SACCUBUS_B:
                strFilePath = "Sound/SE/qrpg_action_saccubus_b";
                break;
            case SE_LIST.EFFECT_BIND:
                strFilePath = "Sound/SE/qrpg_effect_bind";
                break;
            case SE_LIST.EFFECT_FEVER_A:
                strFilePath = "Sound/SE/qrpg_effect_fever_a";
                break;
            case SE_LIST.EFFECT_FEVER_B:
                strFilePath = "Sound/SE/qrpg_effect_fever_b";
                break;
            case SE_LIST.EFFECT_GOLD:
                strFilePath = "Sound/SE/qrpg_effect_gold";
                break;
            case SE_LIST.EFFECT_LEVELUP:
                strFilePath = "Sound/SE/qrpg_effect_levelup";
                break;
            case SE_LIST.EFFECT_MAGIC:
                strFilePath = "Sound/SE/qrpg_effect_magic";
                break;
            case SE_LIST.EFFECT_MANA:
                strFilePath = "Sound/SE/qrpg_effect_mana";
                break;
            case SE_LIST.EFFECT_ROLLING:
                strFilePath = "Sound/SE/qrpg_effect_rolling";
                break;
            case SE_LIST.EFFECT_SCISSORS:
                strFilePath = "Sound/SE/qrpg_effect_scissors";
                break;
            case SE_LIST.EFFECT_SHOOT:
                strFilePath = "Sound/SE/qrpg_effect_shoot";
                break;
            case SE_LIST.EFFECT_SKILL:
                strFilePath = "Sound/SE/qrpg_effect_skill";
                break;
            case SE_LIST.EFFECT_SKILL_B:
                strFilePath = "Sound/SE/qrpg_effect_skill_b";
                break;
            case SE_LIST.EFFECT_SKILL_H:
                strFilePath = "Sound/SE/qrpg_effect_skill_h";
                break;
            case SE_LIST.EFFECT_SKILL_R:
                strFilePath = "Sound/SE/qrpg_effect_skill_r";
                break;
            case SE_LIST.EFFECT_SKILL_R_02:
                strFilePath = "Sound/SE/qrpg_effect_skill_r02";
                break;
            case SE_LIST.EFFECT_SKILL_R_03:
                strFilePath = "Sound/SE/qrpg_effect_skill_r03";
                break;
            case SE_LIST.EFFECT_SKILL_W:
                strFilePath = "Sound/SE/qrpg_effect_skill_w";
                break;
            case SE_LIST.EFFECT_SKILL_EKIDONA:
                strFilePath = "Sound/SE/qrpg_effect_skill_ekidona";
                break;
            case SE_LIST.EFFECT_SPRING:
                strFilePath = "Sound/SE/qrpg_effect_spring";
                break;
            case SE_LIST.EFFECT_WARCRY:
                strFilePath = "Sound/SE/qrpg_effect_warcry";
                break;
            case SE_LIST.EFFECT_WIND:
                strFilePath = "Sound/SE/qrpg_effect_wind";
                break;
            case SE_LIST.EFFECT_WIND2:
                strFilePath = "Sound/SE/qrpg_effect_wind2";
                break;
            case SE_LIST.EFFECT_SLIME_WALK:
                strFilePath = "Sound/SE/qrpg_effect_Slime_a";
                break;
            case SE_LIST.EFFECT_SLIME_BAGOON:
                strFilePath = "Sound/SE/qrpg_effect_Slime_b";
                break;
            // An ID with no case here, such as a newly added SE_LIST value, reaches the load with
            // no path set, so give each new enum value its own case.
            default: break;
        }
        // Loaded synchronously. The explicit cast throws if the path names an asset that is not
        // audio, and a missing asset leaves null in that SE slot.
        AudioClip bgm = (AudioClip)Resources.Load(strFilePath);
        return bgm;
    }
}
