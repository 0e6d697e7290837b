/*
 * Runs a timed area skill on the grid around the caster's block. InitSkill reads the attack power
 * for the current skill level, records a triangle of effect cells and spawns a range effect;
 * Process is then called once per tick. On the first tick, characters of another party inside the
 * area are stunned, and facilities of another party stay frozen while the stun lasts. After
 * m_iStanFrame ticks, both are released and damaged, facilities also lose resources, and
 * m_bSkillEnd is set. CheckPos decides who is in the area, and UpdateEffect spawns the visuals on
 * the first tick and clears the bomb list when the stun ends.
 */
using UnityEngine;

using System.Collections.Generic;

public class SkillWindClass : SkillBaseClass
{
    private MapManager m_pMapManager;
    private CharaBaseClass m_pCharaBaseClass;
    private CharacterManager m_pCharacterManager;

    /// <summary>
    /// Ticks per second; every tick count in this class is derived from it.
    /// </summary>
    private int m_iFPS;
    private int m_iFrame;
    private int m_iStanFrame;

    /// <summary>
    /// スキル情報.
    /// </summary>
    private SkillInfo m_pSkillInfo;

    /// <summary>
    /// エフェクト情報.
    /// </summary>
    private List<EffectInfo> m_pEffectInfoList;

    /// <summary>
    /// スキルレベルインフォ.
    /// </summary>
    private SkillLevelItem m_pSkillLevelItem;

    /// <summary>
    /// Moving heart-bomb effects advanced by UpdateEffect; null entries are skipped wherever the
    /// list is walked.
    /// </summary>
    private List<HeartBomClass> m_pBomList;


    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public SkillWindClass()
    {
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void InitSkill( MonoBehaviour obj )
    {
        m_pMapManager = MapManager.Instance;
        m_pCharaBaseClass = (CharaBaseClass)obj;
        m_pCharacterManager = CharacterManager.Instance;
        m_pEffectInfoList = new List<EffectInfo>();
        m_pBomList = new List<HeartBomClass>(); 

        // With m_iFPS = 30, m_iStanFrame is 90, so the stun phase covers ticks 0 to 89 and the
        // release and damage phase starts on tick 90.
        m_iFPS = 30;

        // 動かなくする時間
        m_iStanFrame = m_iFPS * 3;

        m_pSkillInfo = SkillManager.Instance.GetSkillInfo( SkillType.Grand );
        m_pSkillLevelItem = m_pSkillInfo.GetSkillLevelItem( GetSkillLevel() );

        // The attack point set here is what Process later applies as damage and as resource drain.
        SetAttackPoint( m_pSkillLevelItem.GetPower() );


        {
            int x;
            int y;
            int flag;
            int itemY = 3;
            // Records effect cells in three rows from y-1 to y+1; only even j are kept, so row i
            // gets i+1 cells spaced two apart. For a caster at (5,5): (5,4); (4,5),(6,5);
            // (3,6),(5,6),(7,6). Rows with y below 0 are skipped.
            for( int i = 0; i < itemY; ++i )
            {
                y = GetBlockPos().y - 1 + i;
                flag = i * 2 + 1;

                if( y < 0 ) { continue; }

                for( int j = 0; j < flag; ++j )
                {
                    x = GetBlockPos().x - i;

                    if( j % 2 == 0 )
                    {
                        FacilityBlockPos addBlockPos = new FacilityBlockPos( x + j, y );
                        EffectInfo addInfo = new EffectInfo();
                        addInfo.Initialize( addBlockPos );
                        m_pEffectInfoList.Add( addInfo );
                    }
                }
            }
        }

        // エフェクトの生成
        Vector3 blockPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
        // Raises the range effect 5 units above the block's world position.
        blockPos.y += 5f;
        EffectManager.Instance.CreateEffect( EffectType.Skill_Range, blockPos, true, false, "08" );
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    public override void Process()
    {
        // Effects are updated before m_iFrame is incremented, so UpdateEffect sees the same tick
        // value as the checks below.
        UpdateEffect();

        // キャラクターの取得
        int characterCount = m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );

        for( int i = 0; i < characterCount; ++i )
        {
            // キャラクターの取得
            CharaBaseClass charaData = m_pCharacterManager.GetChara( CharacterType.CHR_NONE, i );

            // ブロック座標の取得.
            FacilityBlockPos vBlockPos = charaData.GetBlockPos();

            // 死んでいるなら次
            if( charaData.IsDead() )
            {
                continue;
            }

            // 自分のパーティの場合は次
            if( charaData.GetCharacterMode() == GetHeroMode() ) { continue; }

            // 自分なら次
            if( charaData == m_pCharaBaseClass ) { continue; }

            // 範囲内か
            if( CheckPos( vBlockPos ) == false )
            {
                continue;
            }

            // Characters are only touched on tick 0 and from tick m_iStanFrame on; the stun length
            // passed, 3 * m_iFPS, equals m_iStanFrame, so the stun lasts until the damage tick.
            if( m_iFrame == 0 )
            {
                // 敵の場合3秒止める
                charaData.SetStunMode( 3 * m_iFPS );
            }
            // 動かなくする時間なったら消す
            else if( m_iFrame >= m_iStanFrame )
            {
                // 全て止める
                charaData.AllStop( false );

                // ダメージ
                charaData.AddDamage( GetAttackPoint(), true, null, false );
            }
        }


        // ブロック数を取得
        int numFacility = m_pMapManager.GetFacilityCount( FacilityType.None );
        // Facilities are frozen again on every tick of the stun phase if they are not already
        // stopped, then released, damaged and drained once the phase ends.
        for( int i = 0; i < numFacility; ++i )
        {
            // ブロック情報の取得　
            FacilityBaseClass tower = m_pMapManager.GetFacilityData( i );

            // ブロック座標の取得.
            FacilityBlockPos vBlockPos = tower.GetBlockPos();

            // 死んでいるなら次
            if( tower.IsDead() )
                continue;

            // 自分のパーティの場合は次
            if( tower.GetCharacterMode() == GetHeroMode() ) { continue; }

            // 範囲外の座標の場合は次
            if( CheckPos( vBlockPos ) == false )
                continue;

            // スタート地点の場合は次
            if( tower.GetFacilityType() == FacilityType.FacilityStart ||
                tower.GetFacilityType() == FacilityType.StaircaseR ) { continue; }

            if( m_iFrame < m_iStanFrame )
            {
                // 止める
                if( !tower.IsAllStop() )
                {
                    tower.AllStop( true );
                }
            }
            else
            {
                // 止めるの解除
                tower.AllStop( false );

                // ダメージ
                tower.AddDamage( GetAttackPoint(), false, null );

                // 資源奪取
                tower.GetResource( GetAttackPoint() );
            }
        }

        // Damage and the end flag fall on the same tick, so one Process call both hits the targets
        // and ends the skill.
        if( m_iFrame >= m_iStanFrame )
        {
            // 終了
            m_bSkillEnd = true;

            // SE
            SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_R, false );
        }

        // Incremented after all checks, so the first Process call runs with m_iFrame 0.
        ++m_iFrame;

        _Update();
    }

    public void UpdateEffect()
    {
        // A finished bomb stays in the list, so DeleteEffect is called on it again on every later
        // tick until the list is cleared.
        for( int i = 0; i < m_pBomList.Count; ++i )
        {
            if( m_pBomList[i] == null )
                continue;

            m_pBomList[i].Update();

            if( m_pBomList[i].IsEnd() )
            {
                m_pBomList[i].DeleteEffect();
            }
        }

        // Tick 0 spawns the wind and bomb effects and plays the start sound; on tick m_iStanFrame
        // every remaining bomb effect is destroyed and the list emptied.
        if( 0 == m_iFrame )
        {
            // エフェクトの生成
            Vector3 blockPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
            blockPos.y += 5f;
            EffectManager.Instance.CreateEffect( EffectType.SkillWind, blockPos, true, false );
            EffectManager.Instance.CreateEffect( EffectType.SkillWindBom, blockPos, true, false );

            SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_EKIDONA, false );
        }
        else if( m_iFrame >= m_iStanFrame &&
                m_iFrame == m_iStanFrame )
        {
            for( int i = 0; i < m_pBomList.Count; ++i )
            {
                if( m_pBomList[i] == null )
                    continue;

                m_pBomList[i].DeleteEffect();
            }

            m_pBomList.Clear();
        }
    }

    /// <summary>
    /// 範囲チェック.
    /// </summary>
    public bool CheckPos( FacilityBlockPos vBlockPos )
    {
        // Tests three rows from y-1 to y+1 with half-widths 1, 2 and 3, for 3 + 5 + 7 = 15 cells.
        // For a caster at (5,5), (4,4) and (8,6) match and (7,4) does not. Rows with negative y
        // are skipped, and positions are compared with ==.
        int x;
        int y;
        FacilityBlockPos addPos;
        int itemY = 3;
        for( int i = 0; i < itemY; ++i )
        {
            y = GetBlockPos().y - 1 + i;
            int flag = ( i + 1 ) * 2;

            if( y < 0 ) { continue; }

            for( int j = 0; j < flag + 1; ++j )
            {
                x = GetBlockPos().x - ( i + 1 );
                addPos = new FacilityBlockPos( x + j, y );
                if( addPos == vBlockPos )
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start()
    {

    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update()
    {

    }

    /// <summary>
    /// エフェクト情報クラス.
    /// </summary>
    private class EffectInfo
    {
        private FacilityBlockPos m_vBlockPos;

        public EffectInfo()
        {
        }

        public void Initialize( FacilityBlockPos vBlockPos )
        {
            m_vBlockPos = vBlockPos;
        }

        public FacilityBlockPos GetBlockPos()
        {
            return m_vBlockPos;
        }

        public Vector3 GetPosition()
        {
            Vector3 position = MapManager.Instance.GetBlockPoint2WorldPos( m_vBlockPos );
            // Lifts the point 3 units above the block's world position.
            position.y += 3;

            return position;
        }
    }

    /// <summary>
    /// ハートの爆弾のアレ
    /// </summary>
    private class HeartBomClass
    {
        private int m_iFrame;
        private int m_iEndFrame;
        private Vector3 m_vVector;
        private EffectBaseClass m_pEffBaseClass;

        public HeartBomClass()
        {
        }

        public void Initilaize( int iEndFrame , Vector3 vVector ,  EffectBaseClass pBaseClass )
        {
            m_iFrame = 0;
            m_iEndFrame = iEndFrame;
            m_vVector = vVector;
            m_pEffBaseClass = pBaseClass;
        }

        /// <summary>
        /// The frame count rises before the end test, so a bomb with iEndFrame 3 moves on its first
        /// two updates and stops on the third; each move adds m_vVector once.
        /// </summary>
        public void Update()
        {
            ++m_iFrame;

            if( IsEnd() )
            {
                return;
            }

            // 移動処理
            if( m_pEffBaseClass != null )
            {
                Vector3 pos = m_pEffBaseClass.GetPosition();
                pos += 1f * m_vVector;
                m_pEffBaseClass.SetPosition( pos );
            }
        }

        public void DeleteEffect()
        {
            m_pEffBaseClass.SetForceDestroy( true );
        }

        public bool IsEnd()
        {
            return m_iEndFrame <= m_iFrame;
        }
    }

}
