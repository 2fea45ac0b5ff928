using System.Collections.Generic;
using UnityEngine;
using Keplerth;

public class Test
{
    public int x;
}

public class TestCode : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Test[] a = new Test[2];
        a[0] = new Test();
        a[1] = new Test();

        Test[] b = new Test[]{a[0],null};
        b[1] = a[1];

        // Also seen through b[0]: Test is a class, so both arrays share one object.
        a[0].x = 2;

        Dictionary<int,Test> c = new Dictionary<int,Test>();
        c.Add(0,new Test());
        c.Add(1,new Test());

        c[0].x = 3;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
