/*
 * Map mode 2 splits t, the average of temperature and humidity, into three codes (4001, 4002,
 * 4003). Within each code, cells are built from height alone, and getGrass and getTree add
 * nothing. Clone hands a new CreateMap2 to the inherited CloneData.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式2地图代码
    /// </summary>
    public class CreateMap2: TiledCreateMap  {
        public override object Clone(){
            CreateMap2 map2=new CreateMap2();
            return CloneData(map2);
        }

        /// <summary>
        /// Two thresholds give three bands: below Frigid_zhenyelin is 4001, below Plain_huangdi2 is
        /// 4002, and everything else, including NaN t, is 4003.
        /// </summary>
        public override uint getEcological(float temperature, float humidity, float high){
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            if (t<Frigid_zhenyelin){
                return 4001;
            }

            if (t<Plain_huangdi2){
                return 4002;
            }

            return 4003;
        }

        /// <summary>
        /// 模式2地表特殊物
        /// </summary>

        public override void getGrass(uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式2地图树木
        /// </summary>
        public override void getTree(float tree, uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式2地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){
            float t=(temperature+humidity)/2;

            var rand=range(0f,1f);
            // 寒冷带
            if (ecological==4001){
                // For 4001, height above 0.6 gets thing 1011 on base 105, and 0.15–0.6 gets thing
                // 1010 on the biome terrain. Height of 0.15 or below gets bare terrain with
                // thingTile unchanged.
                if (high>0.6){
                    thingTile=1011;
                    baseTile=105;
                }else if(high>0.15 && high<=0.6){
                    thingTile=1010;
                    baseTile=getTerrain(ecological);
                }else{
                    baseTile = getTerrain(ecological);
                } 
                return;
            }

            // 温带
            if(ecological==4002){
                // For 4002, both height extremes and a thin ridge at 0.48–0.52 get 1004 on base 9
                // (for example, high 0.5). The rest gets 1001 on the biome terrain.
                if (high>0.75 || high<0.25 || (high>0.48 && high < 0.52)){
                    thingTile=1004;
                    baseTile=9;
                }else{
                    thingTile=1001;
                    baseTile=getTerrain(ecological);
                } 
                return;
            }

            // For 4003, thing 1003 goes everywhere above 0.2, and lower ground keeps its incoming
            // thingTile.
            if(ecological==4003){
                if (high>0.2){
                    thingTile=1003;
                }
                baseTile=getTerrain(ecological);
                return;
            }
            // Any other code falls through to base 8 and leaves thingTile unchanged.
            baseTile=8;
        }
    }
}
