/*
 * One bubble in the bubble game, either fixed in the grid or fired from the launcher.
 * InitializeBubble places a grid bubble as a kinematic body, or sets up a launcher bubble as a
 * dynamic body with no gravity, and gives it a random color. After LaunchBubble, Update moves it
 * in a straight line, bouncing off side walls. Hitting another bubble or the top wall stops it and
 * hands it to the controller to be placed. Falling below y = -8 ends the shot and asks the
 * controller for a new bubble.
 */
using UnityEngine;

/***********************************************************
* A single bubble placed in the scene or launched
***********************************************************/
public class BubblesGameBubble : MonoBehaviour
{
	[SerializeField]
	private Sprite[] possibleSprites;

	private SpriteRenderer sr;
	private Rigidbody2D rb;

	private Vector2 travellingDirection;
	private bool launched;
	private BubblesGameController bc;

	[HideInInspector]
	public int column, row;

	[HideInInspector]
	public int type;

	[HideInInspector]
	public bool visited;

	[HideInInspector]
	public bool connected;

	private float speed = 10f;


	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
		rb = GetComponent<Rigidbody2D>();
	}


	/***********************************************************
	* Puts the bubbles in their initial position
	***********************************************************/
	public void InitializeBubble(BubblesGameController bc, int column = -1, int row = -1)
	{
		this.bc = bc;
		this.column = column;
		this.row = row;

		if (column > -1)
		{
			// For example, with tileSize 1 and both offsets 0, column 3 row 2 goes to (3, -2). The
			// even-column shift below puts column 2 row 1 at (2, -1.5), which staggers the
			// columns.
			Vector3 initialPos = new Vector3((float)column * bc.tileSize - bc.gridOffsetX, bc.gridOffsetY + -(float)row * bc.tileSize, 0f);

			if (column % 2 == 0)
			{
				initialPos.y -= bc.tileSize * 0.5f;
			}

			rb.bodyType = RigidbodyType2D.Kinematic;
			transform.localPosition = initialPos;
		}
		else
		{
			// The default column of -1 marks a launcher bubble.
			rb.bodyType = RigidbodyType2D.Dynamic;
			rb.gravityScale = 0f;
		}

		// The type is both the sprite index and the value compared for matching, so it is always
		// in the range of possibleSprites.
		this.type = UnityEngine.Random.Range(0, possibleSprites.Length);
		sr.sprite = possibleSprites[type];
		this.gameObject.SetActive(true);
	}


	/***********************************************************
	* The bubble is being thrown
	***********************************************************/
	public void LaunchBubble(Vector2 travellingDirection)
	{
		this.travellingDirection = travellingDirection;
		launched = true;
	}


	void Update()
	{
		if (launched)
		{
			Vector2 pos;
			pos = transform.position;
			// MoveTowards caps each step at speed times deltaTime, so travellingDirection sets the
			// heading and the speed field sets how fast it goes.
			pos = Vector2.MoveTowards(transform.position, pos + travellingDirection, speed * Time.deltaTime);
			transform.position = pos;

			// A shot that falls below y = -8 ends here, and the controller is asked for a new
			// bubble.
			if (transform.position.y < -8f)
			{
				launched = false;
				bc.TryToSpawnNewBubble();
			}
		}
	}

	public int GetBubbleType()
	{
		return type;
	}
		

	public void SetBubbleType(int t)
	{
		type = t;
		sr.sprite = possibleSprites[type];
	}
		

	//gets called whenever the launched bubble hits a wall or other bubble
	void OnCollisionEnter2D(Collision2D col)
	{
		if (launched)
		{
			// Only these tags matter, and only while the bubble is in flight; other hits leave it
			// moving.
			switch (col.collider.tag)
			{
				case "BubblesSidewall":
					// Flipping only x mirrors the path off the wall, keeping its vertical speed.
					travellingDirection.x *= -1f;
					break;
				
				case "Bubble":
					BubblesGameBubble hitBubble = col.gameObject.GetComponent<BubblesGameBubble>();
					launched = false;
					rb.bodyType = RigidbodyType2D.Kinematic;

					bc.AddBubble(this, hitBubble);

					break;

				case "BubblesTopwall":
					launched = false;
					rb.bodyType = RigidbodyType2D.Kinematic;
					// Null tells AddBubble there is no neighbor bubble, only the top wall.
					bc.AddBubble(this, null);
					break;
			}
		}
	}

	public bool HasLaunched()
	{
		return launched;
	}
}
