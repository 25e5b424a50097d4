/*
 * Places one obstacle. It shows one random top piece and a bottom piece with a different index,
 * moves itself a random distance past the previous obstacle, and sets a vertical gap that narrows
 * as the score climbs to 15. The controller calls it for each obstacle in its chain.
 */
using UnityEngine;

public class FlappyGameObstacle : MonoBehaviour {

    [SerializeField] Transform[] upArray, downArray;
    Transform up, down;

    float maxX, minUpY = 1.5f, maxUpY = 7.5f, minDownY = -8f, maxDownY = -1.3f, minDiffHori = 3.95f, maxDiffHori = 5.45f, minDiffVert = 9.475f, maxDiffVert = 10.125f;

    [SerializeField] public bool aheadOfSmooshy = true;
    private void Awake () {
        // X used when there is no previous obstacle, 0.5 units beyond the value taken from the
        // camera.
        maxX = -Camera.main.ScreenToWorldPoint (new Vector3 (1, 0, 0)).x + 0.5f;
    }

    public void PositionObstacle (Transform previousObstacle, int score) {
        for (int i = 0; i < upArray.Length; i++) {
            upArray [i].gameObject.SetActive (false);
        }
        for (int j = 0; j < downArray.Length; j++) {
            downArray [j].gameObject.SetActive (false);
        }

        int randomUpInt = UnityEngine.Random.Range (0, upArray.Length);
        up = upArray [randomUpInt];
        up.gameObject.SetActive (true);
        int randomDownInt;
        // Draws again until the bottom index differs from the top one, so downArray needs an entry
        // at another index.
        do {
            randomDownInt = UnityEngine.Random.Range (0, downArray.Length);
        } while (randomUpInt == randomDownInt);
        down = downArray [randomDownInt];
        down.gameObject.SetActive (true);

        aheadOfSmooshy = true;

        if (previousObstacle == null) {
            transform.position = new Vector3 (maxX, 0, 0);
        } else {
            // Spacing is 3.95 to 5.45 units past the previous obstacle.
            transform.position = new Vector3 (previousObstacle.transform.position.x + UnityEngine.Random.Range (minDiffHori, maxDiffHori), 0, 0);
        }

        Vector3 upPoints = up.localPosition;
        upPoints.y = UnityEngine.Random.Range (minUpY, maxUpY);
        up.localPosition = upPoints;

        float diff = UnityEngine.Random.Range (minDiffVert, maxDiffVert);
        // Bonus gap fades with score: +1.85 at 0, +1.11 at 6, 0 at 15, and none above.
        if (score <= 15) {
            float scoreDiffCalc = 1.85f - 1.85f * (score / 15f);
            diff += scoreDiffCalc;
        }
        Vector3 downPoints = down.localPosition;
        // The bottom piece sits the gap below the top, clamped to [-8, -1.3]: top 1.5 with gap
        // 11.9 gives -10.4, which is raised to -8.
        downPoints.y = upPoints.y - diff;
        if (downPoints.y > maxDownY) {
            downPoints.y = maxDownY;
        } else if (downPoints.y < minDownY) {
            downPoints.y = minDownY;
        }
        down.localPosition = downPoints;
    }
}
