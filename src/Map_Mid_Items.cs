/*
 * Base class for moving map decorations. It stores a direction that defaults to 1 and declares
 * virtual speed hooks that do nothing here, for subclasses to override.
 */
using UnityEngine;

public class Map_Mid_Items : MonoBehaviour {


    [SerializeField]
    public float origTime;
    [SerializeField]
    public float speedPower;

    int _direction=1;
    public int Direction { get { return _direction; } set { _direction = value; } }
    

    public virtual void InitMapItems(int direction)
    {
        Direction = direction;
    }

    public virtual void SpeedUp()
    {

        
    }

    public virtual void AddSpeed(float distance)
    {

        

    }
}
