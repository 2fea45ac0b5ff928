/*
 * Map mode 3 is a single biome: getEcological always returns 4101, and getGrass and getTree do
 * nothing. getTile places thing tiles by height over the biome terrain.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式3地图代码
    /// </summary>
    public class CreateMap3: TiledCreateMap  {
        public override object Clone(){
            CreateMap3 map3=new CreateMap3();
            return CloneData(map3);
        }

        public override uint getEcological(float temperature, float humidity, float high){
            return 4101;
        }

        /// <summary>
        /// 模式3地表特殊物
        /// </summary>
        public override void getGrass(uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式3地图树木
        /// </summary>
        public override void getTree(float tree, uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式3地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){            
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            // Height below 0.2 or inside 0.48–0.52 gets 1001, other heights up to 0.85 get 1004,
            // and above 0.85 thingTile is left unchanged. For example, 0.5 gives 1001, 0.6 gives
            // 1004 and 0.9 gives nothing.
            if (high<0.2 || (high>0.48 && high<0.52)){
                thingTile=1001;
            }else if (high<=0.85){
                thingTile=1004;
            }

            baseTile=getTerrain(ecological);
        }
    }
}
