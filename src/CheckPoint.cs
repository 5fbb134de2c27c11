/*
 * Points this UI arrow from the player toward the target object each frame, and shifts its parent
 * anchor when disabled. The target is set from outside through SetCheckPoint, and the player comes
 * from Registry.player.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{

	public GameObject target;
	public GameObject guide;
	public bool showGuide;
	public float angle;	
	public float distance;	
	public Vector3 diff;
	
	private GameObject settings;
	private GameObject player;
	private bool pd;
	private int dir;
	private string moveAxis;
	
	[SerializeField]
	private bool _enabled = true;
	
	public bool enabled
	{
	    get { return _enabled; }
	    set
		{
	        _enabled = value;
	    }
	}

	void Start()
	{
		if(guide)
		NGUITools.SetActive(guide, showGuide);
	}

	void Update()
	{
		if(guide)
		NGUITools.SetActive(guide, showGuide);	
		
       	// relativeOffset.y becomes 1 when disabled and 0 when enabled, so a disabled checkpoint is
       	// moved by its anchor rather than deactivated.
       	transform.parent.GetComponent<UIAnchor>().relativeOffset.y = BoolToInt(!enabled);
		
        if(!enabled)
            return;
		
		player = Registry.player;
		if(player && target)
		{
			pd = player.GetComponent<BotCtrl>().positiveDirection;
			dir = player.GetComponent<BotCtrl>().direction;
			moveAxis = player.GetComponent<BotCtrl>().moveAxis;
			
			diff = target.transform.position - player.transform.position;
			// Gives the angle in degrees from vertical, using x or z by move axis; e.g. diff (3,
			// 3, 0) on axis "X" gives atan2(3, 3) = 45.
			angle = Mathf.Atan2((moveAxis == "X" ? diff.x : diff.z), diff.y) * Mathf.Rad2Deg;
			distance = Vector3.Distance(player.transform.position, target.transform.position);
			// The sign follows the move direction: 45 degrees gives z = -45 when positiveDirection
			// is true and 45 when false.
			transform.eulerAngles = new Vector3(transform.rotation.x, transform.rotation.y, - angle * BoolToDirection(pd)); 
		}
	}
	
	public void SetCheckPoint(GameObject newTarget)
	{
		target = newTarget;
	}
	
	private int BoolToDirection(bool param)
	{
		return param ? 1 : -1;
	}

	private int BoolToInt(bool param)
	{
		return param == true ? 1 : 0;
	}
}
