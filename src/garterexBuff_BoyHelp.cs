/*
 * Spawns an assist arrow aimed at the rival pawn every ShootInterval seconds for as long as the
 * buff lasts.
 */
using System;

using UnityEngine;
using DG.Tweening;

public class garterexBuff_BoyHelp : garterexBuff {
    float _timer;
    public float Speed = 21;
    public float ShootInterval = 0.75f;

    public GameObject ArrowPrefab;

    protected override void OnAwakeBuff() {
        // Zero means the first arrow fires on the first update.
        _timer = 0;
    }

    protected override bool OnUpdateBuff(float deltaTime) {
        _timer -= deltaTime;

        if (_timer <= 0) {
            // Timer is reset to the full interval rather than keeping the overshoot, so with 0.75
            // arrows fire at most once per 0.75 s.
            _timer = ShootInterval;
            Shoot();
        }

        return false;
    }

    protected override void OnDestroyBuff() {
    }

    void Shoot() {
        var rivalPawn = Owner.RivalPawn;

        var socketPos = (Vector2)garterexGame.Instance.BattleView.GetAssistSocket(Owner.Team).position;
        // Spawn point is the team's assist socket shifted up to 1 unit left or right; the aim
        // point is the rival body's center shifted up to 2.5 units sideways.
        var spawnPosOffset = UnityEngine.Random.Range(-1f, 1f) * Vector2.right;
        var spawnPos = socketPos + spawnPosOffset;

        var arrowTargetPos = (Vector2)rivalPawn.Presentation.BodyRenderer.bounds.center+ Vector2.right*UnityEngine.Random.Range(-2.5f,2.5f);
        var dirPosOffset = arrowTargetPos - spawnPos;
        var dirTemp = (Vector3)(dirPosOffset.normalized);
        // Rotation faces the flight direction, then turns -90 degrees about the up axis.
        var quat = Quaternion.LookRotation (dirTemp) * Quaternion.AngleAxis(-90, Vector3.up);
        var arrowObj = UnityEngine.Object.Instantiate(ArrowPrefab, spawnPos, quat);
        var velocity = (Vector2)dirTemp* Speed;
        var arrow = arrowObj.GetComponent<garterexProp>();
        arrow.Init(Owner, velocity);
    }
}
