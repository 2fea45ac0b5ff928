/*
 * Map mode 5 splits t into three codes and applies the same height rule to every code, so only the
 * terrain underneath differs. getGrass and getTree do nothing, and Clone hands a new CreateMap5 to
 * CloneData.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式5地图代码
    /// </summary>
    public class CreateMap5: TiledCreateMap  {
        public override object Clone(){
            CreateMap5 map5=new CreateMap5();
            return CloneData(map5);
        }
        public override uint getEcological(float temperature, float humidity, float high){
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            // Each band is inclusive at its upper bound, so t equal to Frigid_zhenyelin is 4301.
            // The final return is reached only when every comparison fails, as with NaN t.
            if (t<=Frigid_zhenyelin){
                return 4301;
            }else if (t>Frigid_zhenyelin && t<=Plain_huangdi2){
                return 4302;
            }else if(t>Plain_huangdi2){
                return 4303;
            }
            return 4301;
        }

        /// <summary>
        /// 模式5地表特殊物
        /// </summary>
        public override void getGrass(uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式5地图树木
        /// </summary>
        public override void getTree(float tree, uint ecological, ref uint thingTile){}

        /// <summary>
        /// 模式5地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){
            // Height below 0.15 gets 1001, up to 0.85 gets 1004, and above 0.85 keeps the incoming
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
