using UnityEngine;

public class AutoRotate: MonoBehaviour
{
    public bool StartRotate;

    public Vector3 Angle = new Vector3(10, 0, 0);

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (StartRotate)
        {
            transform.Rotate(Angle);
        }
    }
}
