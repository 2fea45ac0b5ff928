/*
 * Map mode 4 has a main code 4201 and patches of 4202. getTile leaves 4202 bare and places
 * height-based thing tiles over 4201, while getGrass and getTree do nothing. Clone hands a new
 * CreateMap4 to CloneData.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式4地图代码
    /// </summary>
    public class CreateMap4: TiledCreateMap  {
        public override object Clone(){
            CreateMap4 map4=new CreateMap4();
            return CloneData(map4);
        }
        public override uint getEcological(float temperature, float humidity, float high){
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            // A cell is 4202 only when t lies in (Frigid_zhenyelin, Plain_huangdi2] and high is
            // below P3_zhaoze. Every other cell, including one with NaN t, is 4201.
            if (t>Frigid_zhenyelin && t<=Plain_huangdi2){
                if (high<P3_zhaoze){
                    return 4202;
                }
                return 4201;
            }
            return 4201;
        }

        /// <summary>
        /// 模式4地表特殊物
        /// </summary>
        public override void getGrass(uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式4地图树木
        /// </summary>
        public override void getTree(float tree, uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式4地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){            
            // 4202 cells get only their terrain, and thingTile is not touched.
            if (ecological==4202){
                baseTile=getTerrain(ecological);
                return;
            }

            // Height below 0.15 gets 1001, 0.15–0.85 gets 1004, and above 0.85 keeps the incoming
            // thingTile.
            if (high<0.15){
                thingTile=1001;
            }else if (high<=0.85){
                thingTile=1004;
            }
            
            baseTile=getTerrain(ecological);
        }
    }
}
