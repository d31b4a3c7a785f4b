using UnityEngine;

public class SniperMove : MonoBehaviour
{
    #region Properties
    public static SniperMove instance;
    public bool IsDeath = false;
    public bool Once = false;
    #endregion

    #region Members
    int direction;
    float x; //original x position variable
    Vector3 pos = Vector3.zero; //position applied to the sniper every frame
    float cooldown = 0.8f; //Cooldown timer for the sniper.
    float MaxHeight = -4f; //Max height of the sniper
    float MinHeight = -6f; //Min height of the sniper

    float movespeed;
    #endregion

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start ()
    {
        //The default main position so we can modify this.
        pos = base.transform.localPosition;
        
        // Save the original x position
        x = base.transform.localPosition.x;

        // The step is 3 units a second, taken again from each frame's deltaTime in Update.
        movespeed = Time.deltaTime * 3f;
    }

    // Update is called once per frame
    void Update ()
    {
        movespeed = Time.deltaTime * 3f;
        // Every 0.5 seconds a new direction is drawn; the first draw waits 0.8 seconds, and until
        // then direction is 0, moving up.
        if (cooldown < 0f)
        {
            direction = Random.Range(0, 2); //Randomly picks 0 or 1 which indicates which direction the sniper
                                            //should go towards. 
            cooldown = 0.5f;
        }

        cooldown -= Time.deltaTime; //Makes the cooldown timer

        // Going past a limit snaps the object to that limit at z = 0 and pushes it back by one
        // step.
        if (base.transform.localPosition.y > MaxHeight)
        {
            base.transform.localPosition = new Vector3(x, MaxHeight, 0); 
            pos.y -= movespeed;
        }

        if (base.transform.localPosition.y < MinHeight)
        {
            base.transform.localPosition = new Vector3(x, MinHeight, 0);
            pos.y += movespeed;
        }

        if (direction == 0) //When the number randomly selected is 0
        {
            if (base.transform.localPosition.y > MinHeight)
            {
                if (base.transform.localPosition.y < MaxHeight)
                {
                    pos.y += movespeed; //Moves the sniper up towards max height
                }
            }
        }

        if (direction == 1) //When the number randomly selected is 1
        {
            if (base.transform.localPosition.y < MaxHeight)
            {
                if (base.transform.localPosition.y > MinHeight)
                {
                    pos.y -= movespeed; //Moves the sniper down towards the min height
                }
            }
        }

        //Applies the updated position to the sniper
        base.transform.localPosition = pos;

    }

}
