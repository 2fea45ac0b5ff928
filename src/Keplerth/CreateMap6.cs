/*
 * Map mode 6 splits t into 4004 (lowest), 4002 (middle) and 4005 (highest) and layers three
 * placements. getTile sets height-banded base and thing tiles. getGrass and getTree, which here
 * also take temperature, humidity and height, add spore or rain-forest objects and small ore
 * deposits from StructureArea. Most height rules are symmetric around 0.5, and the 4005 tree rule
 * leaves out the same middle strip that getTile turns into base 209 or 7.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式6地图代码
    /// </summary>
    public class CreateMap6: TiledCreateMap  {
        public override object Clone(){
            CreateMap6 map6=new CreateMap6();
            return CloneData(map6);
        }
        public override uint getEcological(float temperature, float humidity, float high){
            if (temperature<0){
                Debug.Log("测试信息");
            }
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            // Each band is inclusive at its upper bound, and the final return 4002 is reached only
            // if every comparison fails, as with NaN t.
            if (t<=Frigid_zhenyelin){
                return 4004;
            }else if (t>Frigid_zhenyelin && t<=Plain_huangdi2){
                return 4002;
            }else if(t>Plain_huangdi2){
                return 4005;
            }
            return 4002;
        }

        /// <summary>
        /// 模式6地表特殊物
        /// </summary>
        public override void getGrass(uint ecological, float temperature,float humidity, float high, ref uint thingTile){
            // One value picks a cumulative band: for 4004, rand 0.03 is past 0.025 and under
            // 0.040, so it gives a spore trap. StructureArea list entries are cast to uint before
            // being stored.
            var rand=range(0f,1f);
            float t=(temperature+humidity)/2;
            if (ecological==4004){
                if(rand<0.015){
                    thingTile=SporeMushroomList[range(0,SporeMushroomList.Length)];
                }else if(rand<0.025){
                    thingTile=SporeBallList[range(0,SporeBallList.Length)];
                }else if(rand<0.040){
                    thingTile=SporeTrapList[range(0,SporeTrapList.Length)];
                }else if(rand<0.050){
                    thingTile=(uint)StructureArea.roadSmallCopperList[range(0,StructureArea.roadSmallCopperList.Length)];
                }else if(rand<0.055){
                    thingTile=(uint)StructureArea.roadSmallIronList[range(0,StructureArea.roadSmallIronList.Length)];
                }
            }else if(ecological==4005){
                // 4005 gets objects only at height 0.3–0.7 and with t more than 0.02 past
                // Plain_huangdi2. getTile uses the same t test to give that height its biome
                // terrain. The last band, up to 0.217, places the fixed thing 348, and 4002 gets
                // nothing here.
                if (high>=0.3 && high<=0.7 && t>Plain_huangdi2 + 0.02f){
                    if(rand<0.12){
                        thingTile=UdRainForestFernList[range(0,UdRainForestFernList.Length)];
                    }else if(rand<0.14){
                        thingTile=UdRainForestShrubList[range(0,UdRainForestShrubList.Length)];
                    }else if(rand<0.18){
                        thingTile=UdRainForestStoneList[range(0,UdRainForestStoneList.Length)];
                    }else if(rand<0.195){
                        thingTile=UdRainForestTreeList[range(0,UdRainForestTreeList.Length)];
                    }
                    else if(rand<0.205){
                        thingTile=(uint)StructureArea.roadSmallCopperList[range(0,StructureArea.roadSmallCopperList.Length)];
                    }else if(rand<0.210){
                        thingTile=(uint)StructureArea.roadSmallIronList[range(0,StructureArea.roadSmallIronList.Length)];
                    }else if(rand<0.217){
                        thingTile=348;
                    }
                }
            }
        }

        /// <summary>
        /// 模式6地图树木
        /// </summary>
        public override void getTree(float tree, float temperature, float humidity, float high, uint ecological, ref uint thingTile){
            float t=(temperature+humidity)/2;
            
            // For 4004, trees need a tree value outside 0.25–0.75 and a separate range(0f,1f)
            // value above 0.3.
            if (ecological==4004){
                if ((tree>0.75 || tree<0.25) && range(0f,1f)>0.3f){
                    thingTile=SporeTreeList[range(0,SporeTreeList.Length)];
                }
            }else if(ecological==4005){
                // For 4005, t must be 0.03 past Plain_huangdi2 and height must lie in 0.3–0.46 or
                // 0.54–0.7, skipping the strip that getTile clears. Within that area, trees go
                // where the tree value is above 0.7 or below 0.22, and shrubs where it is in
                // 0.48–0.52.
                if (t>Plain_huangdi2 + 0.03f && ((high>=0.3f && high<=0.46) || (high>=0.54 && high<=0.7f))){
                    if (tree>0.7 || tree<0.22){
                        thingTile=UdRainForestTreeList[range(0,UdRainForestTreeList.Length)];
                    }else if(tree>0.48  && tree<0.52){
                        thingTile=UdRainForestShrubList[range(0,UdRainForestShrubList.Length)];
                    }
                }
            }
        }

        /// <summary>
        /// 模式6地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){            
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            // For 4004, bands work outward from 0.5. Past 0.85/0.15 gives 1004 on base 9, past
            // 0.75/0.25 gives 1001 on base 8, and past 0.7/0.3 gives 1018. Past 0.67/0.33 a spore
            // ball appears 70% of the time, and the middle gets no thing tile.
            if (ecological==4004){
                if (high>0.85 || high<0.15){
                    thingTile=1004;
                    baseTile=9;
                }else if (high>0.75 || high<0.25){
                    thingTile=1001;
                    baseTile=8;
                }else if (high>0.7 || high<0.3){
                    thingTile=1018;
                    baseTile=getTerrain(ecological);
                }else if (high>0.67 || high<0.33){
                    if (Utility.Range(0f,1f)<0.7f){
                        thingTile = SporeBallList[range(0,SporeBallList.Length)];
                        baseTile=getTerrain(ecological);;
                    }
                }

                // This runs after the bands and resets the base to terrain across 0.24–0.76. For
                // example, high 0.245 keeps thing 1001 but loses base 8, and cells whose
                // spore-ball draw failed still get a base.
                if (high>=0.24 && high<=0.76){
                    baseTile=getTerrain(ecological);
                }
            }else if (ecological==4002){
                // 4002 repeats mode 2's ridge rule and then applies two overrides on middle height
                // 0.4–0.6. The second override runs last, so where both scaled t tests hold it
                // wins with 1020 on base 7.
                baseTile=getTerrain(ecological);
                if (high>0.75 || high<0.25 || (high>0.48 && high < 0.52)){
                    thingTile=1004;
                    baseTile=9;
                }else{
                    thingTile=1001;
                    baseTile=getTerrain(ecological);
                } 
                // With t up to 1.05 times Frigid_zhenyelin, middle ground gets thing 1018 and
                // keeps the base chosen above.
                if (t<=Frigid_zhenyelin * 1.05f && high >=0.4f && high<=0.6f){
                    thingTile=1018;
                }
                if (t>=Plain_huangdi2* 0.95f && high >=0.4f && high<=0.6f){
                    thingTile=1020;
                    baseTile=7;
                }
            }else{
                // 4005 and any other code start on base 7 and use the same outer bands as 4004,
                // except the 0.7/0.3 band gets 1020 on base 7.
                baseTile=7;
                if (high>0.85 || high<0.15){
                    thingTile=1004;
                    baseTile=9;
                }else if (high>0.75 || high<0.25){
                    thingTile=1001;
                    baseTile=8;
                }else if (high>0.7 || high<0.3){
                    thingTile=1020;
                    baseTile=7;
                }
                // Middle height takes the biome terrain only when t is more than 0.02 past
                // Plain_huangdi2, matching getGrass; nearer that boundary it stays on base 7.
                if (high>=0.3 && high<=0.7){
                     if (t>Plain_huangdi2 + 0.02f){
                        baseTile=getTerrain(ecological);
                    }else{
                        baseTile=7;
                    }
                }
                // This check runs last, so it overrides everything: 0.47–0.53 clears thingTile to
                // 0 on base 209, and the rim out to 0.46–0.54 clears it on base 7. For example,
                // high 0.465 gives 0 on base 7.
                if (high>0.47 && high<0.53){
                    thingTile=0;
                    baseTile=209;
                }else if (high>0.46 && high<0.54){
                    thingTile=0;
                    baseTile=7;
                }
            }
        }
    }
}
