/*
 * Round-trip check of AnimalDatap through protobuf-net at startup. It writes an instance with
 * ArmourId 887 and one ItemData to test.dat in the working directory, reads the file back and logs
 * the item count.
 */
using ProtoBuf.Meta;
using System;
using System.IO;
using UnityEngine;
using ProtoBuf;

namespace Keplerth
{
    public class TestProtoBuf : MonoBehaviour
    {
        void Start()
        {
            // 启动时

            AnimalDatap aData = new AnimalDatap();
            aData.ArmourId = 887;

            aData.items.Add(1, new ItemData() );

            using (FileStream fs = File.OpenWrite("test.dat"))
            {
                Serializer.Serialize(fs, aData);
            }

            AnimalDatap aData1 = null;
            using (FileStream fs = File.OpenRead("test.dat"))
            {
                aData1 = Serializer.Deserialize<AnimalDatap>(fs);
                // Logs 1 when the single dictionary entry survives the round trip.
                Debug.Log("TestProtoBuf:"+aData1.items.Count);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
