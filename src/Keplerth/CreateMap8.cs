/*
 * Map mode 8 is a single biome, 4203, and none of its placement methods branch on the ecological
 * code. getTile picks a base from RadiationEarth by a range(0,3) index and rings thing tiles by
 * height. getGrass scatters plants, decorations and rare ore, and getTree places trees from the
 * tree value alone.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式8地图代码
    /// </summary>
    public class CreateMap8: TiledCreateMap  {
        public override object Clone(){
            CreateMap8 map8=new CreateMap8();
            return CloneData(map8);
        }
        public override uint getEcological(float temperature, float humidity, float high){
            return 4203;
        }

        /// <summary>
        /// 模式8地表特殊物
        /// </summary>
        public override void getGrass(uint ecological, ref uint thingTile){
            // The low bands use cumulative limits up to 0.155. For example, rand 0.11 is past 0.1
            // and under 0.117, so it gives a flower.
            var rand=range(0f,1f);
            if(rand<0.003){
                thingTile=RadiationStoneList[Utility.Range(0,RadiationStoneList.Length)];
            }else if(rand<0.1){
                thingTile=RadiationGrassList[Utility.Range(0,RadiationGrassList.Length)];
            } else if(rand<0.117){
                thingTile=RadiationFlowerList[Utility.Range(0,RadiationFlowerList.Length)];
            }  else if(rand<0.119){
                thingTile=RadiationShrubList[Utility.Range(0,RadiationShrubList.Length)];
            }else if(rand<0.121){
                thingTile=RadiationAppleTreeList[Utility.Range(0,RadiationAppleTreeList.Length)];
            }else if(rand<0.126){
                thingTile=RadiationMushroomList[Utility.Range(0,RadiationMushroomList.Length)];
            }else if(rand<0.146){
                thingTile=DadiationDecorationList[Utility.Range(0,DadiationDecorationList.Length)];
            }else if(rand<0.155){
                thingTile=RadiationTreeList2[Utility.Range(0,RadiationTreeList2.Length)];
            }
            // A separate check covers the top 1% of the same value: above 0.997 gives copper,
            // 0.994–0.997 iron, and 0.99–0.994 silver. It never overlaps the bands above, which
            // end at 0.155.
            if(rand>0.997){
                thingTile=(uint)StructureArea.roadSmallCopperList[range(0,StructureArea.roadSmallCopperList.Length)];
            }else if(rand>0.994){
                thingTile=(uint)StructureArea.roadSmallIronList[range(0,StructureArea.roadSmallIronList.Length)];
            }else if(rand>0.99){
                thingTile=(uint)StructureArea.roadSmallSilverList[range(0,StructureArea.roadSmallSilverList.Length)];
            }
        }

        /// <summary>
        /// 模式8地图树木
        /// </summary>
        public override void getTree(float tree, uint ecological, ref uint thingTile){
            // Trees go where the tree value is above 0.9 or below 0.2, with no extra draw.
            if (tree>0.9 || tree<0.2){
                thingTile=RadiationTreeList[Utility.Range(0,RadiationTreeList.Length)];
            }
        }

        /// <summary>
        /// 模式8地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){
            // RadiationEarth needs an entry at every index that range(0,3) can return.
            var rand=range(0,3);
            baseTile=RadiationEarth[rand];
            // Height outside 0.41–0.59 gets 1025, and a thin ring out to 0.42/0.58 gets 1024. The
            // middle, 0.42–0.58, keeps its incoming thingTile; for example, high 0.415 gives 1024.
            if (high<0.41 || high>0.59){
                thingTile=1025;
            }else if (high<0.42 || high>0.58){
                thingTile=1024;
            }
        }
    }
}
