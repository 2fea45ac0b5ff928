/*
 * Map mode 7 gives 4102 to low t, 4103 to high t and 4101 to the t between them. getTile shapes
 * both outer codes with the same height bands, getGrass scatters plants and small ore deposits on
 * them, and getTree places trees only on 4102. Clone hands a new CreateMap7 to CloneData.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式7地图代码
    /// </summary>
    public class CreateMap7: TiledCreateMap  {
        public override object Clone(){
            CreateMap7 map7=new CreateMap7();
            return CloneData(map7);
        }
        public override uint getEcological(float temperature, float humidity, float high){
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            // The lower band is inclusive at Frigid_zhenyelin. Any t that matches neither test,
            // including NaN, becomes 4101.
            if (t<=Frigid_zhenyelin){
                return 4102;
            }else if(t>Plain_huangdi2){
                return 4103;
            }
            return 4101;
        }

        /// <summary>
        /// 模式7地表特殊物
        /// </summary>
        public override void getGrass(uint ecological, ref uint thingTile){
            // Cumulative bands on one value: for 4102, rand 0.1 passes the tree (0.01) and flower
            // (0.015) limits and lands in grass (below 0.12). Ore lists follow after 0.15, and
            // 4101 gets nothing.
            var rand=range(0f,1f);
            if (ecological==4102){
                if (rand<0.01f){
                    thingTile=ZergTree[range(0,ZergTree.Length)];
                }else if(rand<0.015f){
                    thingTile=ZergFlower2[range(0,ZergFlower2.Length)];
                }else if(rand<0.12f){
                    thingTile=ZergGrass[range(0,ZergGrass.Length)];
                }else if(rand<0.15f){
                    thingTile=ZergFlower3[range(0,ZergFlower3.Length)];
                }else if(rand<0.155){
                    thingTile=(uint)StructureArea.roadSmallCopperList[range(0,StructureArea.roadSmallCopperList.Length)];
                }else if(rand<0.165){
                    thingTile=(uint)StructureArea.roadSmallIronList[range(0,StructureArea.roadSmallIronList.Length)];
                }else if(rand<0.168){
                    thingTile=(uint)StructureArea.roadSmallSilverList[range(0,StructureArea.roadSmallSilverList.Length)];
                }
            }else if(ecological==4103){
                // 4103 is denser: grass covers 0.005 to 0.2, and ore bands finish at 0.265.
                if (rand<0.005f){
                    thingTile=ZergLight[range(0,ZergLight.Length)];
                }else if(rand<0.200f){
                    thingTile=ZergGrass[range(0,ZergGrass.Length)];
                }else if(rand<0.245f){
                    thingTile=ZergFlower[range(0,ZergFlower.Length)];
                }else if(rand<0.25){
                    thingTile=(uint)StructureArea.roadSmallCopperList[range(0,StructureArea.roadSmallCopperList.Length)];
                }else if(rand<0.26){
                    thingTile=(uint)StructureArea.roadSmallIronList[range(0,StructureArea.roadSmallIronList.Length)];
                }else if(rand<0.265){
                    thingTile=(uint)StructureArea.roadSmallSilverList[range(0,StructureArea.roadSmallSilverList.Length)];
                }
            }
        }

        /// <summary>
        /// 模式7地图树木
        /// </summary>
        public override void getTree(float tree, uint ecological, ref uint thingTile){
            if (ecological==4102){
                // Trees need a tree value outside 0.3–0.7 and a separate range(0f,1f) value above
                // 0.3.
                if ((tree>0.7 || tree<0.3) && range(0f,1f)>0.3f){
                    thingTile=ZergTree[range(0,ZergTree.Length)];
                }
            }
        }

        /// <summary>
        /// 模式7地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){          
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;
            // The base is set first, so every cell has one even when a branch below returns early;
            // only the outermost band replaces it.
            baseTile=getTerrain(ecological);

            if (ecological==4102 || ecological==4103){
                // For the outer codes, past 0.8/0.2 gives 1004 on base 9, and 0.75–0.8 and
                // 0.2–0.25 give 1023. A ridge at 0.48–0.53 gives 1023, and the wider 0.45–0.55 rim
                // gives 1022. For example, high 0.46 gives 1022 and high 0.5 gives 1023.
                if (high>0.8 || high<0.2){
                    thingTile=1004;
                    baseTile=9;
                }else if (high>0.75 || high<0.25){
                    thingTile=1023;
                    return;
                }else if (high>0.48 && high<0.53){
                    thingTile=1023;
                    return;
                }else if (high>0.45 && high<0.55){
                    thingTile=1022;
                    return;
                }
            }else{
                // For 4101, height below 0.2 gets 1001, up to 0.85 gets 1004, and above 0.85 keeps
                // its incoming thingTile.
                if (high<0.2){
                    thingTile=1001;
                }else if (high<=0.85){
                    thingTile=1004;
                }
                // When t is at most 1.05 times Frigid_zhenyelin, the two height rings 0.25–0.45
                // and 0.55–0.75 switch to 1023.
                if (t<=Frigid_zhenyelin* 1.05f){
                    if ((high>=0.25f && high<=0.45f) || (high>=0.55f && high<=0.75f)){
                        thingTile=1023;
                    }
                }
                baseTile=getTerrain(ecological);
            }
        }
    }
}
