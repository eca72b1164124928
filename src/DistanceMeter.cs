/*
 * Draws a vertical ruler of pooled distance rows centred on the current level, with a ship marker
 * over the centre row. Init spawns totalElements rows, one hidden spare at each end, and labels
 * them with distances; MoveForward and MoveReverse recycle a row from one end to the other and
 * tween every row one gap down or up while relabelling. StartReducingDistance steps MoveReverse
 * through earlier levels on a coroutine, and StopReducingDistance or ClearDistances returns all
 * rows to the "Distance" pool, so Init must run again before further moves. GetIn and Remove slide
 * the whole meter horizontally.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DistanceMeter : MonoBehaviour
{
    [SerializeField] RectTransform selfRect;
    [SerializeField] DistanceMarker markerPrefab;
    /// <summary>
    /// Visible row count; Init adds one hidden spare row above and one below.
    /// </summary>
    [SerializeField] int maxMarkers;
    [SerializeField] int startOffset;
    [SerializeField] Image shipMarker;
    [SerializeField] Sprite bossMarker;
    [SerializeField] Sprite normalMarker;
    [SerializeField] Color activeLYColor;
    [SerializeField] Color defaultLYColor;
    [SerializeField] Sprite midDistIndicator;
    [SerializeField] Sprite endDistIndicator;

    [SerializeField] float tweenDuration = 0.2f;

    /// <summary>
    /// Anchored X targets that GetIn and Remove slide to.
    /// </summary>
    [SerializeField] float inPos = 0.2f;
    [SerializeField] float outPos = 0.2f;

    /// <summary>
    /// Anchored Y of slot 0; row i sits at startY + markerGap × i.
    /// </summary>
    float startY;
    float markerGap;
    int totalElements;
    int centreIndex;
    /// <summary>
    /// Index 0 is the lowest row, rising with index; its length equals totalElements between Init
    /// and a clear, and the loops in this class rely on that.
    /// </summary>
    List<DistanceMarker> markers;
    Coroutine reductionRoutine;

    public void Init()
    {
        //Data and calculations
        markers = new List<DistanceMarker>();
        // Worked layout: maxMarkers 5 gives totalElements 7 and centreIndex 3; with a gap of 100
        // and startOffset 0, startY is -300, rows sit at -300 to 300 and the centre row sits at 0.
        markerGap = markerPrefab.selfRect.sizeDelta.y;
        totalElements = maxMarkers + 2;
        centreIndex = totalElements / 2;
        startY = -(markerGap * centreIndex) + startOffset;
        // Starting centreIndex below the level puts the current level on the centre row, e.g.
        // level 10 labels rows 7 to 13 LY.
        int actualDist = (int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel - centreIndex;

        //Creating the entire column of markers
        for (int i = 0; i < totalElements; i++)
        {
            DistanceMarker tempMarker = PathologicalGames.PoolManager.Pools["Distance"].Spawn(markerPrefab.transform).GetComponent<DistanceMarker>();
            tempMarker.selfRect.SetParent(selfRect);

            //Move into position
            tempMarker.selfRect.anchoredPosition = new Vector2(0, startY + (markerGap * i));

            //Grayed out LY text
            tempMarker.lyBG.alpha = i == centreIndex ? 1 : 0;
            // Only the centre row gets the active colour and a visible label background.
            tempMarker.ly.color = i == centreIndex ? activeLYColor : defaultLYColor;

            //Set the distance text
            tempMarker.ly.text = actualDist + " LY";

            //Setting boss marker or normal
            tempMarker.marker.sprite = Singleton<EnemyShipManager>.Instance.LevelData.CheckIfBoss(actualDist) ? bossMarker : normalMarker;
            // The centre row hides its marker icon, since the ship marker is placed over it.
            tempMarker.marker.gameObject.SetActive(i != centreIndex);

            //Scale the marker down to create a perspective
            tempMarker.marker.rectTransform.localScale = i % 2 == 0 ? Vector3.one * 0.75f : Vector3.one;

            //Setting end or not
            tempMarker.topLine.sprite = i == totalElements - 2 ? endDistIndicator : midDistIndicator;
            // Row totalElements - 2 is the top visible row and row 1 the bottom one, so these get
            // the end sprite on their outer line; the next line hides rows 0 and totalElements - 1
            // plus any row at distance 0 or less, e.g. level 2 hides rows 0, 1 and 6.
            tempMarker.bottomLine.sprite = i == 1 ? endDistIndicator : midDistIndicator;

            //Hiding edge pieces
            tempMarker.canvGrp.alpha = actualDist <= 0 || i == 0 || i == totalElements - 1 ? 0 : 1;

            if (i == centreIndex)
            {
                shipMarker.transform.position = tempMarker.transform.position;
            }

            markers.Add(tempMarker);
            actualDist++;
        }
        // Last sibling order in Unity UI draws the ship marker after, and so above, earlier
        // siblings.
        shipMarker.transform.SetAsLastSibling();
    }

    public void GetIn()
    {
        // Killing first stops a pending slide from fighting the new one.
        selfRect.DOKill();

        selfRect.DOAnchorPosX(inPos, 0.25f);
    }

    public void Remove()
    {
        selfRect.DOKill();

        selfRect.DOAnchorPosX(outPos, 0.25f);
    }

    public void MoveForward() => MoveForward((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
    public void MoveForward(int level)
    {
        // e.g. level 11 with centreIndex 3 relabels rows 8 to 14 LY.
        int actualDist = level - centreIndex;
        // Recycles the bottom row; the new row is placed one slot above the top slot and appended,
        // so list order still matches height once everything shifts down.
        PathologicalGames.PoolManager.Pools["Distance"].Despawn(markers[0].transform);
        markers.RemoveAt(0);
        DistanceMarker tempMarker = PathologicalGames.PoolManager.Pools["Distance"].Spawn(markerPrefab.transform).GetComponent<DistanceMarker>();
        tempMarker.selfRect.SetParent(selfRect);
        tempMarker.selfRect.anchoredPosition = new Vector2(0, startY + (markerGap * totalElements));
        markers.Add(tempMarker);

        for (int i = 0; i < totalElements; i++)
        {
            // Completing running tweens snaps rows to their final slots, so the relative move
            // below starts from an exact slot even when calls come faster than tweenDuration.
            markers[i].selfRect.DOKill(true);
            markers[i].canvGrp.DOKill(true);
            markers[i].lyBG.DOKill(true);

            //Move into position
            markers[i].selfRect.DOAnchorPosY(-markerGap, tweenDuration).SetRelative();

            // After the shift, row 0 becomes the new bottom spare and fades out, while row
            // totalElements - 2 was the top spare and fades in.
            if (i == 0)
            {
                //Hide
                markers[i].canvGrp.DOFade(0, tweenDuration);
            }
            else if (i == totalElements - 2)
            {
                //Show
                markers[i].canvGrp.DOFade(1, tweenDuration);
            }

            //Grayed out LY text
            if (markers[i].lyBG.alpha == 1) markers[i].lyBG.DOFade(0, tweenDuration * 0.75f);
            // A row whose label background is fully shown fades it out, and the centre row fades
            // its own in; the alpha read here is after the tweens were completed above.
            if (i == centreIndex) markers[i].lyBG.DOFade(1, tweenDuration * 0.75f);
            markers[i].ly.color = i == centreIndex ? activeLYColor : defaultLYColor;

            //Set the distance text
            markers[i].ly.text = actualDist + " LY";

            //Setting boss marker or normal
            markers[i].marker.sprite = Singleton<EnemyShipManager>.Instance.LevelData.CheckIfBoss(actualDist) ? bossMarker : normalMarker;
            markers[i].marker.gameObject.SetActive(i != centreIndex);

            //Scale the marker down to create a perspective
            markers[i].marker.rectTransform.localScale = i % 2 == 0 ? Vector3.one * 0.75f : Vector3.one;

            //Setting end or not
            markers[i].topLine.sprite = i == totalElements - 2 ? endDistIndicator : midDistIndicator;
            markers[i].bottomLine.sprite = i == 1 ? endDistIndicator : midDistIndicator;

            //Hiding edge pieces
            markers[i].canvGrp.alpha = actualDist <= 0 || i == 0 || i == totalElements - 1 ? 0 : 1;

            actualDist++;
        }
        shipMarker.transform.SetAsLastSibling();
    }

    public void MoveReverse() => MoveReverse((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel);
    public void MoveReverse(int level)
    {
        // Nothing moves for level 0 or below.
        if (level <= 0) return;

        int actualDist = level - centreIndex;
        // Mirror of MoveForward: the top row is recycled, the new row is inserted at index 0 and
        // every row tweens up one gap.
        PathologicalGames.PoolManager.Pools["Distance"].Despawn(markers[totalElements - 1].transform);
        markers.RemoveAt(totalElements - 1);
        DistanceMarker tempMarker = PathologicalGames.PoolManager.Pools["Distance"].Spawn(markerPrefab.transform).GetComponent<DistanceMarker>();
        tempMarker.selfRect.SetParent(selfRect);
        // The new row is placed one slot below the bottom, matching its insertion at index 0.
        tempMarker.selfRect.anchoredPosition = new Vector2(0, startY - markerGap);
        markers.Insert(0, tempMarker);

        for (int i = 0; i < totalElements; i++)
        {
            markers[i].selfRect.DOKill(true);
            markers[i].canvGrp.DOKill(true);
            markers[i].lyBG.DOKill(true);

            //Move into position
            markers[i].selfRect.DOAnchorPosY(markerGap, tweenDuration).SetRelative();

            // Row 1 fades in only when its distance, level - centreIndex + 1, is positive: with
            // centreIndex 3, level 3 gives 1 and fades in, while level 2 gives 0 and stays hidden.
            if (i == totalElements - 1)
            {
                //Hide
                markers[i].canvGrp.DOFade(0, tweenDuration);
            }
            else if (i == 1 && actualDist > 0)
            {
                //Show
                markers[i].canvGrp.DOFade(1, tweenDuration);
            }

            //Grayed out LY text
            if (markers[i].lyBG.alpha == 1) markers[i].lyBG.DOFade(0, tweenDuration * 0.75f);
            if (i == centreIndex) markers[i].lyBG.DOFade(1, tweenDuration * 0.75f);
            markers[i].ly.color = i == centreIndex ? activeLYColor : defaultLYColor;

            //Set the distance text
            markers[i].ly.text = actualDist + " LY";

            //Setting boss marker or normal
            markers[i].marker.sprite = Singleton<EnemyShipManager>.Instance.LevelData.CheckIfBoss(actualDist) ? bossMarker : normalMarker;
            markers[i].marker.gameObject.SetActive(i != centreIndex);

            //Scale the marker down to create a perspective
            markers[i].marker.rectTransform.localScale = i % 2 == 0 ? Vector3.one * 0.75f : Vector3.one;

            //Setting end or not
            markers[i].topLine.sprite = i == totalElements - 2 ? endDistIndicator : midDistIndicator;
            markers[i].bottomLine.sprite = i == 1 ? endDistIndicator : midDistIndicator;

            //Hiding edge pieces
            markers[i].canvGrp.alpha = actualDist <= 0 || i == 0 || i == totalElements - 1 ? 0 : 1;

            actualDist++;
        }
        shipMarker.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Requires markers to hold at least totalElements rows, as it does after Init.
    /// </summary>
    public void ClearDistances()
    {
        for (int i = 0; i < totalElements; i++)
        {
            markers[i].DOKill(true);

            // Only rows still counted as spawned by the pool are despawned.
            if (PathologicalGames.PoolManager.Pools["Distance"].IsSpawned(markers[i].transform))
                PathologicalGames.PoolManager.Pools["Distance"].Despawn(markers[i].transform);
        }
        markers.Clear();
    }

    //Temporary function for reducing the distance view when determining the jump distance
    public void ShowAll()
    {
        for (int i = 0; i < totalElements; i++)
        {
            markers[i].gameObject.SetActive(true);
        }
    }

    public void HideHalf()
    {
        // Deactivates markers[0] and markers[1], the two lowest rows; ShowAll reactivates every
        // row.
        int half = 2;
        if (markers.Count < half) return;
        for (int i = 0; i < half; i++) markers[i].gameObject.SetActive(false);
    }

    public void StartReducingDistance()
    {
        reductionRoutine = StartCoroutine(RecursiveReduction((int)Singleton<EnemyShipManager>.Instance.LevelData.CurrentLevel));
    }

    public void StopReducingDistance()
    {
        // Stopping also clears every row, so Init is needed before the meter can move again.
        if (reductionRoutine != null) StopCoroutine(reductionRoutine);
        reductionRoutine = null;
        ClearDistances();
    }

    IEnumerator RecursiveReduction(int currentLevel)
    {
        // One WaitForSeconds instance is reused for every step.
        WaitForSeconds wait = new WaitForSeconds(0.125f);

        // Runs 23 steps, from level - 1 down to level - 23; e.g. level 5 moves for 4, 3, 2 and 1
        // at 0.125 s each, then yields single frames for the remaining 19.
        for (int i = currentLevel - 1; i >= currentLevel - 23; i--)
        {
            if (i <= 0)
            {
                yield return null;
            }
            else
            {
                // When tweenDuration exceeds 0.125 s, as its 0.2 default does, each call completes
                // the previous step's tweens early through DOKill(true).
                MoveReverse(i);
                yield return wait;
            }
        }
    }
}
