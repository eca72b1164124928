/*
 * Drives one pooled enemy-ship part through its life. SetPart readies it for a new ship: it caches
 * the renderer and sprite, keeps the original materials, sets draw order by part type, turns a
 * negative scale into tk2d flip flags and copies the template's child transforms, mirrored to
 * match. Blast throws the part off when the ship dies, moving it on a path chosen by part type and
 * advancing a burn shader on each tween update. When the move ends it calls Destroy, which
 * restores the materials, kills tweens, despawns the part and puts back its pre-blast position and
 * rotation.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using _2DxFX_Example;
using PathologicalGames;

public class ShipPart : MonoBehaviour
{
    /// <summary>
    /// Shared by every part. The burn value climbs 3.5 per second, so it goes from 0 to 1 in about
    /// 0.29 seconds.
    /// </summary>
    private static float burnSpeed = 3.5f;
    private bool flipChildScale = true;

    /// <summary>
    /// Captured on the first SetPart and written back on later reuse and in Destroy, so material
    /// swaps do not carry over through the pool.
    /// </summary>
    private Material[] defaultMaterials;
    private _2dxFX_DestroyedFX_2DTK burnComponent;
    private MeshRenderer renderere;
    private tk2dSprite tk2dSpr;
    private bool burn, plasma;

    private PartName partName;
    /// <summary>
    /// Fetched from the ship manager only while it is still zero. Blast derives both of its tween
    /// durations from it.
    /// </summary>
    private float delay;

    private Vector3 defaultPosition, newPosition;
    private Quaternion defaultRotation;

    private Tween tween_r, tween_g, tween_b;

    public void SetPart(PartName partName, Transform newPart)
    {
        // Stops tweens left over from an earlier use of this pooled object before it is set up
        // again.
        transform.DOKill();

        this.partName = partName;

        //Set Renderere
        if (renderere == null)
        {
            renderere = GetComponent<MeshRenderer>();
        }
        if (defaultMaterials == null)
        {
            defaultMaterials = renderere.sharedMaterials;
        }
        else
        {
            renderere.sharedMaterials = defaultMaterials;
        }

        if (tk2dSpr == null)
        {
            tk2dSpr = GetComponent<tk2dSprite>();
        }

        if (delay == 0)
        {
            delay = Singleton<EnemyShipManager>.Instance.ShipDelay;
        }

        SetRendrer(true);
        SetSortingLayer();
        // Must run before Flip_ChildParticles, which reads the flip flags set here.
        Fix_2dtk_Flip();
        Flip_ChildParticles(newPart);
        StopRamping();
    }

    public void Blast()
    {
        if (renderere == null)
        {
            renderere = GetComponent<MeshRenderer>();
        }

        if (burnComponent == null)
        {
            burnComponent = GetComponent<_2dxFX_DestroyedFX_2DTK>();
        }

        if (plasma)
            EndPlasma();

        StopRamping();

        // Saved so Destroy can put the pooled part back where it was before it flew off.
        defaultPosition = transform.position;
        defaultRotation = transform.rotation;
        newPosition = transform.position;

        if (partName == PartName.Head)
        {
            newPosition.y += 1.2f;
            newPosition.x += UnityEngine.Random.Range(-0.2f, 0.2f);
        }
        else if (partName == PartName.Wing)
        {
            newPosition.y -= UnityEngine.Random.Range(-0.25f, 0.25f);
            // The side is judged by world x against zero, so wings and turrets fly away from the
            // centre line.
            if (transform.position.x < 0) //left
            {
                newPosition.x -= UnityEngine.Random.Range(0.8f, 1.5f);
            }
            else //right
            {
                newPosition.x += UnityEngine.Random.Range(0.8f, 1.5f);
            }
        }
        else if (partName == PartName.Turret)
        {
            newPosition.y -= UnityEngine.Random.Range(0.6f, 1.2f);
            if (transform.position.x < 0) //left
            {
                newPosition.x -= UnityEngine.Random.Range(0.3f, 0.8f);
            }
            else //right
            {
                newPosition.x += UnityEngine.Random.Range(0.3f, 0.8f);
            }
        }

        // With a delay of 2, the move takes 0.9 s and the spin 1.7 s. When the move completes it
        // calls Destroy, whose DOKill cuts the spin short.
        transform.DOMove(newPosition, delay * 0.45f).SetEase(Ease.OutCirc).OnUpdate(() => Burn()).OnComplete(() => Destroy());
        transform.DORotate(new Vector3(0, 0, UnityEngine.Random.Range(-30, 30)), delay * 0.85f).SetEase(Ease.OutCirc);

        // The burn shader is switched on only at high quality, but Burn still writes its value on
        // every move update.
        if (Singleton<GameManager>.Instance.gameQuality == QualityMode.High)
        {
            burnComponent.enabled = true;
            burnComponent.Destroyed = 0;
        }
    }

    private void Burn()
    {
        burnComponent.Destroyed = Mathf.MoveTowards(burnComponent.Destroyed, 1, burnSpeed * Time.deltaTime);
    }


    public void Destroy()
    {
        burn = false;

        if (burnComponent == null)
        {
            burnComponent = GetComponent<_2dxFX_DestroyedFX_2DTK>();
        }
        burnComponent.enabled = false;

        if (renderere == null)
        {
            renderere = GetComponent<MeshRenderer>();
        }

        if (defaultMaterials != null)
        {
            renderere.sharedMaterials = defaultMaterials;
        }

        transform.DOKill();

        // The part goes back to the pool named by the ship's current part pool ID, and its
        // position and rotation are reset afterwards.
        PathologicalGames.PoolManager.Pools[Singleton<EnemyShipManager>.Instance.EnemyShipObject.currentPartPoolID].Despawn(transform);
        transform.position = defaultPosition;
        transform.rotation = defaultRotation;
    }

    public void SetRendrer(bool newState)
    {
        if (renderere != null)
            renderere.enabled = newState;
        if (tk2dSpr != null)
            tk2dSpr.enabled = newState;
    }

    public void ActivatePlasma()
    {
    }
    public void EndPlasma()
    {
    }

    public void RampUp(Vector3 targetColor, float duration)
    {
    }

    public void RampDown(float duration)
    {
    }

    private void StopRamping()
    {
    }

    /// <summary>
    /// Heads draw over wings and wings over turrets. Any other part name keeps the current sorting
    /// order.
    /// </summary>
    private void SetSortingLayer()
    {
        switch (partName)
        {
            case PartName.Head:
                renderere.sortingOrder = 5;
                break;
            case PartName.Wing:
                renderere.sortingOrder = 3;
                break;
            case PartName.Turret:
                renderere.sortingOrder = 1;
                break;
        }
    }

    /// <summary>
    /// Negative scale is turned into positive scale plus a tk2d flip flag; the flags are set here
    /// from the sign of the scale on every call.
    /// </summary>
    private void Fix_2dtk_Flip()
    {
        Vector3 customScale = transform.localScale;
        tk2dSpr.FlipX = customScale.x < 0;
        tk2dSpr.FlipY = customScale.y < 0;

        // Example: a scale of (-2, 1, 1) sets FlipX and becomes (2, 1, 1). Because the scale is
        // now positive, a second call would clear FlipX.
        if (customScale.x < 0) //Flip X
        {
            customScale.x *= -1;
            transform.localScale = customScale;
        }

        if (customScale.y < 0) //Flip Y
        {
            customScale.y *= -1;
            transform.localScale = customScale;
        }
    }

    /// <summary>
    /// Copies each template child's local position and scale onto the child with the same index
    /// here, negating each flipped axis. For example, with FlipX a child at (0.5, -0.2) lands at
    /// (-0.5, -0.2). The loop stops early once the template has no more children.
    /// </summary>
    private void Flip_ChildParticles(Transform part)
    {
        Vector3 _childTempPosition, _childTempScale;
        Transform child;
        int childCount = transform.childCount;

        for (int i = 0; i < childCount; i++)
        {
            if ( i >= part.childCount)
                return;

            child = part.GetChild(i);

            _childTempPosition = child.localPosition;
            if (tk2dSpr.FlipX)
            {
                _childTempPosition.x *= -1;
            }
            if (tk2dSpr.FlipY)
            {
                _childTempPosition.y *= -1;
            }
            transform.GetChild(i).localPosition = _childTempPosition;

            _childTempScale = child.localScale;
            // Scale is mirrored only while flipChildScale is set, but positions are mirrored
            // regardless.
            if (flipChildScale)
            {
                if (tk2dSpr.FlipX)
                {
                    _childTempScale.x *= -1;
                }
                if (tk2dSpr.FlipY)
                {
                    _childTempScale.y *= -1;
                }
            }
            transform.GetChild(i).localScale = _childTempScale;
        }
    }
}
