/*
 * Map mode 1 terrain rules. getEcological turns temperature, humidity and height into an
 * ecological code: 1001–1004 on the cold side, 2001–2005 temperate and 3001–3003 hot. getGrass,
 * getTree and getTile branch on those codes to choose a base tile and an optional thing tile for
 * one cell. All three placement methods write through ref parameters and assign thingTile only in
 * some branches, so a cell keeps the thingTile the caller passed in when no branch fires. getGrass
 * compares one range(0f,1f) value against cumulative limits, while getTree uses the tree input
 * alone.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace Keplerth {
    /// <summary>
    /// 模式1地图代码
    /// </summary>
    public class CreateMap1: TiledCreateMap{
        /// <summary>
        /// Creates a fresh CreateMap1 and hands it to the inherited CloneData, returning what that
        /// produces, so the clone is still a CreateMap1 with these overrides.
        /// </summary>
        public override object Clone(){
            CreateMap1 map1=new CreateMap1();
            return CloneData(map1);
        }
        /// <summary>
        /// Averages temperature and humidity into t and returns the code of the first threshold
        /// that t falls below. The checks run top to bottom, so each band covers only t at or above
        /// every earlier threshold. After the Plain_zhaoze check the codes repeat in reverse order
        /// (2003, 2002, 2001), so one code can come from two separate t bands. For example,
        /// temperature 0.4 and humidity 0.6 give t = 0.5, which is compared against Frigid_bingyuan
        /// first.
        /// </summary>
        public override uint getEcological(float temperature, float humidity, float high){
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;

            // 判断冰原区（极寒凉湿）
            if (t < Frigid_bingyuan){
                return 1001; // 冰原生态区  
            }

            // 判断雪原区（较冷潮湿）
            if (t < Frigid_xueyuan){
                return 1002; // 雪原生态区
            }

            // 判断冻土区（中等凉湿）
            if (t < Frigid_dongtu){
                return 1003; // 冻土生态区
            }

            // 判断针叶林区（温凉偏湿）
            if (t < Frigid_zhenyelin){
                return 1004; // 针叶林生态区
            }

            // 判断黄地区（温湿适中）
            if (t < Plain_huangdi){
                return 2001; // 有毒沙土
            }

            // 判断平原区（温暖湿润）
            if (t < Plain_pingyuan){
                return 2002; // 草地
            }

            // 判断森林区（暖湿偏热）
            if (t < Plain_senlin){
                return 2003; // 森林
            }

            // 判断热带雨林区（温热高湿）
            if (t < Plain_redaiyulin){
                return 2004; // 热带雨林
            }

            // 判断沼泽区（温湿偏高）
            if (t < Plain_zhaoze){
                // Height matters only in this band: low ground below P3_zhaoze becomes swamp 2005,
                // and higher ground falls back to 2004. getTile's test high < P3_zhaoze*0.85
                // therefore selects the lower part of a 2005 area.
                if (high < P3_zhaoze){
                    return 2005; // 沼泽
                }
                return 2004; // 热带雨林
            }

            // 判断森林区（暖湿偏热）
            if (t < Plain_senlin2){
                return 2003; // 森林
            }

            // 判断平原区（温暖湿润）
            if (t < Plain_pingyuan2){
                return 2002; // 草地
            }

            // 判断黄地区（温湿适中）
            if (t < Plain_huangdi2){
                return 2001; // 有毒沙土
            }

            // 判断沙漠区
            if (t < Torrid_nisha){
                return 3001; // 泥沙沼泽
            }

            // 判断沙漠区（干燥高温）
            if (t < Torrid_shamo){
                return 3002; // 沙漠
            }

            // 判断死亡沙漠区
            if (t < Torrid_deadshamo){
                return 3003; // 死亡沙漠
            }

            // 默认返回沙漠区
            return 3002;
        }

        /// <summary>
        /// 模式1地表特殊物
        /// </summary>
        public override void getGrass(uint ecological, ref uint thingTile){
            // One value drives every band below, and the limits are cumulative. For example, in
            // the temperate branch rand 0.007 misses the stone band (below 0.005) and lands in
            // grass (below 0.010).
            var rand=range(0f,1f);
            // 寒冷带
            if (ecological<2000){
                if (rand<0.0125){
                    if (ecological>=1003){
                        thingTile=ColdTreeList[Utility.Range(0,ColdTreeList.Length)];
                    }else{
                        thingTile=SnowyTreeList[Utility.Range(0,SnowyTreeList.Length)];
                    }
                }else if (rand<0.015 && ecological<1003){
                    thingTile=SnowyStonList[Utility.Range(0,SnowyStonList.Length)];
                }else if (rand<0.0175 && ecological<1003){
                    thingTile=SnowyItemList[Utility.Range(0,SnowyItemList.Length)];
                }
            // 温带
            }else if(ecological<3000 && ecological>2000 && ecological!=2005){
                if (rand<0.005){
                    thingTile=StonList[Utility.Range(0,StonList.Length)];
                }else if (rand<0.010){
                    thingTile=GrassList[Utility.Range(0,GrassList.Length)];
                }else if (ecological>2001){
                    if (rand<0.110){
                        thingTile=GrassList[Utility.Range(0,GrassList.Length)];
                    }else if (rand<0.120){
                        thingTile=FlowerList[Utility.Range(0,FlowerList.Length)];
                    }else if (rand<0.122){
                        thingTile=ShrubList[Utility.Range(0,ShrubList.Length)];
                    }else if((ecological==2003 || ecological==2004) && rand<0.124){
                        thingTile=AppleTreeList[Utility.Range(0,AppleTreeList.Length)];
                    }
                }
            }else if(ecological==2005){
                if (rand<0.080){
                    thingTile=FernList[Utility.Range(0,FernList.Length)];
                }else if (rand<0.095){
                    thingTile=MushroomList[Utility.Range(0,MushroomList.Length)];
                }else if (rand<0.0951){
                    thingTile=MushroomList[Utility.Range(8,MushroomList.Length)];
                }
            } else if (ecological>3000){
                if (rand<0.005){
                    thingTile=SandList[Utility.Range(0,SandList.Length)];
                }else if (rand<0.0065){
                    thingTile=BonesList[Utility.Range(0,BonesList.Length)];
                }else if(rand<0.0095){
                    thingTile=CactusList[Utility.Range(0,CactusList.Length)];
                }else if(rand<0.011){
                    thingTile=DeadShrubList[Utility.Range(0,DeadShrubList.Length)];
                }
            }
        }

        /// <summary>
        /// 模式1地图树木
        /// </summary>
        public override void getTree(float tree, uint ecological, ref uint thingTile){
            // 寒冷带
            if (ecological<=2000){
                // Cold codes use the tree value alone, with no extra draw. Above 0.8 a tree is
                // placed: snowy trees for 1001–1002, the second snowy list for 1003, and cold
                // trees otherwise.
                if (tree>0.8){
                    if(ecological==1001 || ecological==1002){
                        thingTile=SnowyTreeList[range(0,SnowyTreeList.Length)];
                    }
                    else if(ecological==1003){
                        thingTile=SnowyTreeList2[range(0,SnowyTreeList2.Length)];
                    }else{
                        thingTile=ColdTreeList[range(0,ColdTreeList.Length)];
                    }
                }
            }else if(ecological<2003 && ecological>2000){
                if(tree>0.77 || tree<0.2){
                    thingTile=NormalTreeList[range(0,NormalTreeList.Length)];
                }
            }else if (ecological<3000 && ecological>=2003){
                if(tree>0.65 || tree<0.25){
                    if (ecological!=2005){
                        thingTile=NormalTreeList[range(0,NormalTreeList.Length)];
                    }
                }
            }
        }

        /// <summary>
        /// 模式1地图图块
        /// </summary>
        public override void getTile(int x,int y,float temperature,float humidity,float high, uint ecological ,ref uint baseTile,ref uint thingTile){            
            // 计算温湿度平均值
            float t=(temperature+humidity)/2;
            // This check runs first, so the deep part of a swamp gets base 6 whatever t is, and
            // thingTile keeps its incoming value.
            if (ecological==2005 && high< P3_zhaoze*0.85){
                baseTile=6;
                return;
            }
            // Cold cells (t below Frigid_dongtu) at either height extreme get thing 1004 above
            // 0.75. The 0.65–0.75 range and everything below 0.2 get 1010. The base comes from the
            // biome's own terrain.
            if (t<Frigid_dongtu && (high>0.65 || high<0.2)){
                if (high>0.75){
                    thingTile = 1004;
                }else{
                    thingTile = 1010;
                }
                baseTile=getTerrain(ecological);
                return;
            }
            
            // For t from Frigid_dongtu up to Plain_zhaoze, ground above 0.6 gets base 8. Thing
            // 1004 goes above 0.64, and 1001 fills the thin 0.6–0.64 rim; for example, high 0.62
            // gives 1001. Low ground is not tested in this band.
            if (t>=Frigid_dongtu && t<Plain_zhaoze && high>0.6){
                if (high>0.64){
                    thingTile = 1004;
                }else{
                    thingTile = 1001;
                }
                baseTile=8;
                return;
            }

            // The next t band, up to Plain_pingyuan2, follows the same pattern with a narrower
            // 0.6–0.62 rim.
            if (t>=Plain_zhaoze && t<Plain_pingyuan2 && high> 0.6){
                if (high>0.62){
                    thingTile = 1004;
                }else{
                    thingTile = 1001;
                }
                baseTile=8;
                return;
            }

            // Past Plain_huangdi2, both height extremes get thing 1004 above 0.82 and 1003
            // otherwise, which includes all of high below 0.3. The base is 52 beyond Torrid_nisha
            // and 51 before it.
            if (t>Plain_huangdi2 && (high>0.7 || high<0.3)){
                if (t>Torrid_nisha){
                    if (high>0.82){
                        thingTile = 1004;
                    }else{
                        thingTile = 1003;
                    }
                    baseTile=52;
                    return;
                }else{
                    if (high>0.82){
                        thingTile = 1004;
                    }else{
                        thingTile = 1003;
                    }
                    baseTile=51;
                    return;
                }
            }
            // When no rule matched, the terrain comes from the ecological code and thingTile keeps
            // its incoming value.
            baseTile=getTerrain(ecological);
        }
    }
}
