/*
 * Builds pawns from prefab and config pairs held in two tables, one for players and one for NPCs,
 * and records every pawn it builds so ClearAllPawn can destroy them together. Player pawns are
 * placed at a given position and start with full HP and stamina and empty MP and ultimate, while
 * NPC pawns keep their prefab's position and current values. The manager also builds hidden pawns
 * for live textures, spawns the battle spawn effect, and reads name-board sprites and skill text
 * from the player configs.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Random = UnityEngine.Random;

public class garterexPawnManager:MonoBehaviour
{
    public PawnPack[] PlayerPawnPackArr;

    public PawnPack[] NpcPawnPackArr;

    public GameObject PawnIconPrefab;

    public GameObject BattlePawnSpawnEffect;

    /// <summary>
    /// Awake sets this, so it is null before the manager's Awake runs, and a later manager replaces
    /// it.
    /// </summary>
    public static garterexPawnManager Instance
    {
        get { return Instance_; }
    }

    static garterexPawnManager Instance_;

    public List<int> P1SelectPawnIndexList;

    public List<int> P2SelectPawnIndexList;

    public List<int> P1SelectPawnSkinList;

    public List<int> P2SelectPawnSkinList;

    [ContextMenu("Do")]
    public void Do()
    {
    }

    void Awake()
    {
        Instance_ = this;
    }

    [Serializable]
    public class PawnPack
    {
        public garterexPawn Pawn;

        public garterexPawnConfig Config;

        public bool Lock;
    }

    List<garterexPawn> AllPawnInRoom = new List<garterexPawn>();

    public garterexPawn CreatePlayerPawn(int index, Vector3 pos, int skinIndex)
    {
        var config = PlayerPawnPackArr[index].Config;

        var p = Instantiate(PlayerPawnPackArr[index].Pawn);

        // A player pack may lack a config, and then the pawn keeps its prefab's own stats; NPC
        // packs are used without this check.
        if (config)
        {
            config.ApplyToPawn(p);
        }

        p.Presentation.SwitchSkin(skinIndex);

        p.Id = index;

        p.transform.position = pos;

        // Current values are set after ApplyToPawn so they read the config's maxima; for example,
        // MaxHp 100 gives CurrentHp 100.
        p.CurrentHp = p.MaxHp;
        p.CurrentMp = 0;
        p.CurrentUlt = 0;
        p.CurrentSt = p.MaxSt;

        AllPawnInRoom.Add(p);

        return p;
    }

    public garterexPawn CreateNpcPawn(int index, int skinIndex)
    {
        var config = NpcPawnPackArr[index].Config;

        var p = Instantiate(NpcPawnPackArr[index].Pawn);

        config.ApplyToPawn(p);

        p.Presentation.SwitchSkin(skinIndex);

        p.Id = index;

        AllPawnInRoom.Add(p);

        return p;
    }

    public garterexLiveTextureSystem.Item[] CreateAllPawnLiveTextureItem()
    {
        // Holds one item per player pawn type, with the same indices as PlayerPawnPackArr.
        var liveTextureInfoArr = new garterexLiveTextureSystem.Item[PlayerPawnPackArr.Length];

        for (int i = 0; i < liveTextureInfoArr.Length; i++)
        {
            // These pawns are spawned far below the scene with skin 0, made kinematic so physics
            // leaves them in place, and added to AllPawnInRoom, so ClearAllPawn destroys them as
            // well.
            var p = CreatePlayerPawn(i, Vector3.up * -999, 0);

            p.Rigidbody.isKinematic = true;

            Func<Vector3> getHidePos = delegate

            {
                // The position is re-read on each call, so it follows the head, 0.375 units above
                // it, with z dropped to 0 by the Vector2 cast.
                return (Vector2)(p.Presentation.Head.position + .375f * Vector3.up);
            };

            var item = garterexLiveTextureSystem.Instance.StartLive(p.Presentation.Head.name, getHidePos,
                                                                 delegate { return p.Presentation.Head.forward; },
                                                                 true, p.GetComponentsInChildren<SpriteRenderer>(true),
                                                                 50, 50, .5f);

            liveTextureInfoArr[i] = item;
        }

        return liveTextureInfoArr;
    }

    public void ClearAllPawn()
    {
        for (int i = 0; i < AllPawnInRoom.Count; i++)
        {
            // Pawns already destroyed elsewhere fail Unity's null check and are skipped.
            if (AllPawnInRoom[i])
            {
                AllPawnInRoom[i].Destroy();
            }
        }

        AllPawnInRoom.Clear();
    }

    public garterexHitBackExplosion PlaySpawnEffect(Vector3 pos, float radius, garterexPawn from, bool damage)
    {
        var go = Instantiate(BattlePawnSpawnEffect);

        go.transform.position = pos;

        var ret = go.GetComponent<garterexHitBackExplosion>();
        // The effect prefab needs a garterexHitBackExplosion component on its root object.
        ret.Do(radius, from, damage);
        return ret;
    }

    public Sprite GetPlayerPawnNameBoardSprite(int index)
    {
        // The localization setting chooses between the two name-board sprites.
        if (garterexLocalizationCenter.Instance.UseHorizontalNameBoard)
        {
            return PlayerPawnPackArr[index].Config.NameBoardSpriteHori;
        }
        else
        {
            return PlayerPawnPackArr[index].Config.NameBoardSprite;
        }
    }

    public GameObject GetPlayerPawnSkillTextPrefab(int index)
    {
        return PlayerPawnPackArr[index].Config.SkillTextPrefab;
    }
}
