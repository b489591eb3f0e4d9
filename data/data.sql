-- data.sql: builds the game database data.db (sqlite3 data.db < data.sql; plain SQL, no dot-commands,
-- no transaction statements). Tables, columns and rows are those src/DataTransfer/*.cs, src/ItemTable.cs
-- and src/TalroDor/TalroDorStructs.cs read (ODB loads every table but Events at first use).
-- Affinities: INTEGER for ints, REAL for points, TEXT for text, so quoted numbers the game writes
-- (UPDATE Settings SET Time='60', UPDATE StageN SET StartPtX='1.5') come back as numbers.
--
-- Sprite keys (ResPool.GameItemSprites, the first 4 characters of a sprite name under UiImage/Item):
--   items  IconIndex = item ID, PicIndex = item ID + 500:
--          1000-1004 1500-1504 (boosts), 2000-2003 2500-2503, 3000-3002 3500-3502, 4000-4002 4500-4502
--          (shop tabs), 5000-5007 5500-5507 (skills), 7001 7002 7004 7501 7502 7504 (items 1, 2, 4)
--   weapons IconIndex = 6000 + ID, PicIndex = 6500 + ID: 6000-6004 6009, 6500-6504 6509
--   (an ID below 1000 always takes its icon from the Weapon row of that ID: PlayerInfo.GetItemIcon)
-- Prefabs named: Levels/Level1, Level2, Level3 (Settings.Bg); Prefabs/Enemy/<Enemy.Name>.
--
-- Map: node ID = LevelID for every node; battle node N plays table StageN.
--   0 S1Village1 (village, start) - 1 S1Level1 (Stage1, tutorial) - 2 S1Level2 (Stage2)
--   - 5 S1Village2 (village, shop) - 3 S1Level3 (Stage3) - 4 S1Boss (Stage4, Kai)
-- Line (way) IDs count the links in map order (rows by ID, Links left to right), each pair once:
--   0: 0-1, 1: 1-2, 2: 2-5, 3: 3-5, 4: 3-4.
-- A new player (PlayerInfo.NewPlayer) has nodes 0 and 1 open (NodeStateList) and line 0 shown
-- (LineStateList); events open the rest. ShowParticle/HideParticle use map effect 1
-- (ResPool.MapEfxList index; 0 is the teleport effect).

CREATE TABLE Settings (StageID INTEGER PRIMARY KEY, Time INTEGER NOT NULL DEFAULT 60,
  HP INTEGER DEFAULT 100, Atk INTEGER DEFAULT 100, Def INTEGER DEFAULT 100,
  EnemyExpRate INTEGER DEFAULT 100, EnemyMoneyRate INTEGER DEFAULT 100,
  Bg TEXT NOT NULL DEFAULT 'Level1', GainExp INTEGER DEFAULT 0, GainMoney INTEGER DEFAULT 0,
  Star2Score INTEGER DEFAULT 0, Star3Score INTEGER DEFAULT 0,
  GameMode INTEGER DEFAULT 0, ModePara INTEGER DEFAULT 0, ReqAtk INTEGER DEFAULT 0);
-- Time in seconds (30 stage frames a second); HP/Atk/Def scale enemy stats and EnemyExpRate/
-- EnemyMoneyRate their kill rewards, in percent; result exp = GainExp * kills / 10.
-- GameMode indexes StrRes.LevelDesc (0 clear the stage, 1 kill ModePara enemies).
INSERT INTO Settings (StageID,Time,HP,Atk,Def,EnemyExpRate,EnemyMoneyRate,Bg,GainExp,GainMoney,Star2Score,Star3Score,GameMode,ModePara,ReqAtk) VALUES
 (1,20,100,100,100,100,100,'Level1',100,50,200,400,0,0,10),
 (2,45,100,100,100,100,100,'Level1',100,80,800,1600,1,8,15),
 (3,60,120,120,120,100,100,'Level2',120,120,1000,2000,0,0,20),
 (4,90,150,130,130,100,100,'Level3',200,300,2000,3200,0,0,30);

-- Stage1..StageN (no other table may start with "Stage"): one row per spawn at Frame, of
-- EnemyType = Enemy.ID; columns exactly as StageTable.CreateTable makes them.
CREATE TABLE Stage1(ID INTEGER NOT NULL,Frame INTEGER NOT NULL,Action INTEGER,StartPtX REAL,StartPtY REAL, HighPtX REAL, HighPtY REAL,EnemyType INTEGER,HP INTEGER,Atk INTEGER,Def INTEGER,GType INTEGER);
INSERT INTO Stage1 (ID,Frame,Action,StartPtX,StartPtY,HighPtX,HighPtY,EnemyType,HP,Atk,Def,GType) VALUES
 (1,30,0,10.0,-8.0,3.0,1.0,1,0,0,0,0),
 (2,60,0,11.0,-8.0,5.0,2.0,1,0,0,0,0),
 (3,190,0,10.0,-8.0,0.0,-0.8,1,0,0,0,0),
 (4,200,0,12.0,-8.0,3.0,-0.8,1,0,0,0,0),
 (5,300,0,10.0,-8.0,3.0,2.0,1,0,0,0,0);
CREATE TABLE Stage2(ID INTEGER NOT NULL,Frame INTEGER NOT NULL,Action INTEGER,StartPtX REAL,StartPtY REAL, HighPtX REAL, HighPtY REAL,EnemyType INTEGER,HP INTEGER,Atk INTEGER,Def INTEGER,GType INTEGER);
INSERT INTO Stage2 (ID,Frame,Action,StartPtX,StartPtY,HighPtX,HighPtY,EnemyType,HP,Atk,Def,GType) VALUES
 (1,30,0,10.0,-8.0,3.0,1.0,1,0,0,0,0),
 (2,120,0,11.0,-8.0,5.0,2.0,1,0,0,0,0),
 (3,240,0,15.0,-3.75,2.0,-1.0,3,0,0,0,0),
 (4,360,0,-10.0,-3.75,2.0,0.0,4,0,0,0,0),
 (5,450,0,8.0,-8.0,2.0,1.0,10,0,0,0,0),
 (6,540,0,12.0,-4.5,0.0,-4.5,2,0,0,0,0),
 (7,660,0,10.0,-8.0,4.0,1.0,1,0,0,0,0),
 (8,750,0,10.0,-4.5,0.0,-4.5,6,0,0,0,0),
 (9,870,0,15.0,-3.75,3.0,-1.0,3,0,0,0,0),
 (10,960,0,-10.0,-3.75,3.0,0.0,4,0,0,0,0),
 (11,1050,0,8.0,-8.0,3.0,1.0,10,0,0,0,0),
 (12,1140,0,12.0,-8.0,4.0,2.0,1,0,0,0,0);
CREATE TABLE Stage3(ID INTEGER NOT NULL,Frame INTEGER NOT NULL,Action INTEGER,StartPtX REAL,StartPtY REAL, HighPtX REAL, HighPtY REAL,EnemyType INTEGER,HP INTEGER,Atk INTEGER,Def INTEGER,GType INTEGER);
INSERT INTO Stage3 (ID,Frame,Action,StartPtX,StartPtY,HighPtX,HighPtY,EnemyType,HP,Atk,Def,GType) VALUES
 (1,30,0,10.0,-4.5,0.0,-4.5,6,0,0,0,0),
 (2,150,0,15.0,-4.5,0.0,-4.5,5,0,0,0,0),
 (3,300,0,6.0,-4.0,3.0,1.0,7,0,0,0,0),
 (4,450,0,10.0,-4.0,0.0,-4.0,9,0,0,0,0),
 (5,600,0,10.0,-8.0,3.0,1.0,1,0,0,0,0),
 (6,750,0,15.0,-4.5,0.0,-4.5,5,0,0,0,0),
 (7,900,0,6.0,-4.0,4.0,2.0,7,0,0,0,0),
 (8,1050,0,8.0,-8.0,2.0,1.0,10,0,0,0,0),
 (9,1200,0,10.0,-4.0,0.0,-4.0,9,0,0,0,0),
 (10,1350,0,10.0,-4.5,0.0,-4.5,6,0,0,0,0),
 (11,1500,0,12.0,-4.5,0.0,-4.5,2,0,0,0,0);
CREATE TABLE Stage4(ID INTEGER NOT NULL,Frame INTEGER NOT NULL,Action INTEGER,StartPtX REAL,StartPtY REAL, HighPtX REAL, HighPtY REAL,EnemyType INTEGER,HP INTEGER,Atk INTEGER,Def INTEGER,GType INTEGER);
INSERT INTO Stage4 (ID,Frame,Action,StartPtX,StartPtY,HighPtX,HighPtY,EnemyType,HP,Atk,Def,GType) VALUES
 (1,60,0,12.0,-2.0,4.0,0.0,8,0,0,0,0),
 (2,900,0,10.0,-8.0,3.0,1.0,1,0,0,0,0),
 (3,1200,0,11.0,-8.0,5.0,2.0,1,0,0,0,0),
 (4,1800,0,8.0,-8.0,2.0,1.0,10,0,0,0,0),
 (5,2100,0,10.0,-4.5,0.0,-4.5,6,0,0,0,0);

-- Enemy IDs 1..N contiguous (F12 editor); type 8 is the boss (StageMgr: killing it sets FlagKillBoss).
-- Name = prefab under Resources/Prefabs/Enemy/. GoldNinja: Money = coins per hit, Def = hits to kill.
CREATE TABLE Enemy (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL, HP INTEGER, Atk INTEGER, Def INTEGER,
  GravityType INTEGER, HPBarType INTEGER, Exp INTEGER, Money INTEGER, Score INTEGER);
INSERT INTO Enemy (ID,Name,HP,Atk,Def,GravityType,HPBarType,Exp,Money,Score) VALUES
 (1,'BlueNinja',10,5,0,0,0,10,5,100),
 (2,'GoldNinja',1,0,5,0,0,0,10,300),
 (3,'Gui',40,8,3,0,0,30,15,300),
 (4,'Juli',30,8,2,0,0,25,12,250),
 (5,'KuangRe',20,15,0,0,0,20,10,200),
 (6,'Lang',15,6,1,0,0,15,8,150),
 (7,'NvRen',20,6,1,0,0,20,10,200),
 (8,'Kai',400,12,5,0,0,200,100,3000),
 (9,'PangDun',60,12,4,0,0,40,20,400),
 (10,'TrashObj',5,8,0,0,0,0,0,50);

-- Bullet IDs are BulletMgr's types 0..7; Model names its prefab under Resources/Prefabs/Bullets/.
CREATE TABLE Bullet (ID INTEGER PRIMARY KEY, Model TEXT, Atk INTEGER, Spd INTEGER, HP INTEGER, Gravity INTEGER);
INSERT INTO Bullet (ID,Model,Atk,Spd,HP,Gravity) VALUES
 (0,'Mace',0,10,1,0),
 (1,'Stone',0,10,1,1),
 (2,'Bomb',0,8,1,1),
 (3,'LaserRay',0,30,1,0),
 (4,'Shuriken',0,15,1,0),
 (5,'Kunai',0,20,1,0),
 (6,'KaiHook',0,15,1,0),
 (7,'KaiSpike',0,15,1,0);

-- Character tables (index 0..3 = Lan, LanAwake, Yazhi, Fengmo), one row per level 1..N (max level and
-- max enhance = row count). Exp = total exp at which that level is left. Stats come from the row of
-- the level, HPFix/AtkFix/DefFix from the row of the enhance level, EnhanceCost from row enhance+1;
-- StaminaRecover: per 0.025 s the bar gains Recover/1000; MoneyFactor = result money bonus in percent.
CREATE TABLE Lan (Level INTEGER PRIMARY KEY, Exp INTEGER, HP INTEGER, Atk INTEGER, Def INTEGER, Stamina INTEGER,
  StaminaRecover INTEGER, Rage INTEGER, ExAtk INTEGER, HPFix INTEGER, AtkFix INTEGER, DefFix INTEGER,
  EnhanceCost INTEGER, AtkSpCost INTEGER, MoveSpCost INTEGER, SkillSpCost INTEGER, MoneyFactor INTEGER);
INSERT INTO Lan (Level,Exp,HP,Atk,Def,Stamina,StaminaRecover,Rage,ExAtk,HPFix,AtkFix,DefFix,EnhanceCost,AtkSpCost,MoveSpCost,SkillSpCost,MoneyFactor) VALUES
 (1,10,100,10,2,100,400,100,5,10,2,1,50,10,5,20,0),
 (2,60,120,12,3,105,420,100,6,20,4,2,100,10,5,20,5),
 (3,120,140,14,4,110,440,100,7,30,6,3,150,10,5,20,10),
 (4,200,160,16,5,115,460,100,8,40,8,4,200,10,5,20,15),
 (5,300,180,18,6,120,480,100,9,50,10,5,250,10,5,20,20),
 (6,450,200,20,7,125,500,100,10,60,12,6,300,10,5,20,25),
 (7,650,220,22,8,130,520,100,11,70,14,7,350,10,5,20,30),
 (8,900,240,24,9,135,540,100,12,80,16,8,400,10,5,20,35),
 (9,1200,260,26,10,140,560,100,13,90,18,9,450,10,5,20,40),
 (10,1600,280,28,11,145,580,100,14,100,20,10,500,10,5,20,45);
CREATE TABLE LanAwake (Level INTEGER PRIMARY KEY, Exp INTEGER, HP INTEGER, Atk INTEGER, Def INTEGER, Stamina INTEGER,
  StaminaRecover INTEGER, Rage INTEGER, ExAtk INTEGER, HPFix INTEGER, AtkFix INTEGER, DefFix INTEGER,
  EnhanceCost INTEGER, AtkSpCost INTEGER, MoveSpCost INTEGER, SkillSpCost INTEGER, MoneyFactor INTEGER);
INSERT INTO LanAwake (Level,Exp,HP,Atk,Def,Stamina,StaminaRecover,Rage,ExAtk,HPFix,AtkFix,DefFix,EnhanceCost,AtkSpCost,MoveSpCost,SkillSpCost,MoneyFactor) VALUES
 (1,10,120,14,3,120,500,100,7,10,2,1,60,8,4,20,0),
 (2,60,144,17,4,125,520,100,8,20,4,2,120,8,4,20,5),
 (3,120,168,20,5,130,540,100,10,30,6,3,180,8,4,20,10),
 (4,200,192,23,6,135,560,100,11,40,8,4,240,8,4,20,15),
 (5,300,216,26,7,140,580,100,13,50,10,5,300,8,4,20,20),
 (6,450,240,29,8,145,600,100,14,60,12,6,360,8,4,20,25),
 (7,650,264,32,9,150,620,100,16,70,14,7,420,8,4,20,30),
 (8,900,288,35,10,155,640,100,17,80,16,8,480,8,4,20,35),
 (9,1200,312,38,11,160,660,100,19,90,18,9,540,8,4,20,40),
 (10,1600,336,41,12,165,680,100,20,100,20,10,600,8,4,20,45);
CREATE TABLE Yazhi (Level INTEGER PRIMARY KEY, Exp INTEGER, HP INTEGER, Atk INTEGER, Def INTEGER, Stamina INTEGER,
  StaminaRecover INTEGER, Rage INTEGER, ExAtk INTEGER, HPFix INTEGER, AtkFix INTEGER, DefFix INTEGER,
  EnhanceCost INTEGER, AtkSpCost INTEGER, MoveSpCost INTEGER, SkillSpCost INTEGER, MoneyFactor INTEGER);
INSERT INTO Yazhi (Level,Exp,HP,Atk,Def,Stamina,StaminaRecover,Rage,ExAtk,HPFix,AtkFix,DefFix,EnhanceCost,AtkSpCost,MoveSpCost,SkillSpCost,MoneyFactor) VALUES
 (1,10,80,12,1,120,500,100,6,10,2,1,50,10,5,20,0),
 (2,60,95,15,2,126,525,100,7,20,4,2,100,10,5,20,5),
 (3,120,110,18,3,132,550,100,9,30,6,3,150,10,5,20,10),
 (4,200,125,21,4,138,575,100,10,40,8,4,200,10,5,20,15),
 (5,300,140,24,5,144,600,100,12,50,10,5,250,10,5,20,20),
 (6,450,155,27,6,150,625,100,13,60,12,6,300,10,5,20,25),
 (7,650,170,30,7,156,650,100,15,70,14,7,350,10,5,20,30),
 (8,900,185,33,8,162,675,100,16,80,16,8,400,10,5,20,35),
 (9,1200,200,36,9,168,700,100,18,90,18,9,450,10,5,20,40),
 (10,1600,215,39,10,174,725,100,19,100,20,10,500,10,5,20,45);
CREATE TABLE Fengmo (Level INTEGER PRIMARY KEY, Exp INTEGER, HP INTEGER, Atk INTEGER, Def INTEGER, Stamina INTEGER,
  StaminaRecover INTEGER, Rage INTEGER, ExAtk INTEGER, HPFix INTEGER, AtkFix INTEGER, DefFix INTEGER,
  EnhanceCost INTEGER, AtkSpCost INTEGER, MoveSpCost INTEGER, SkillSpCost INTEGER, MoneyFactor INTEGER);
INSERT INTO Fengmo (Level,Exp,HP,Atk,Def,Stamina,StaminaRecover,Rage,ExAtk,HPFix,AtkFix,DefFix,EnhanceCost,AtkSpCost,MoveSpCost,SkillSpCost,MoneyFactor) VALUES
 (1,10,140,8,4,90,350,100,4,10,2,1,50,12,6,20,0),
 (2,60,170,10,6,94,365,100,5,20,4,2,100,12,6,20,5),
 (3,120,200,12,8,98,380,100,6,30,6,3,150,12,6,20,10),
 (4,200,230,14,10,102,395,100,7,40,8,4,200,12,6,20,15),
 (5,300,260,16,12,106,410,100,8,50,10,5,250,12,6,20,20),
 (6,450,290,18,14,110,425,100,9,60,12,6,300,12,6,20,25),
 (7,650,320,20,16,114,440,100,10,70,14,7,350,12,6,20,30),
 (8,900,350,22,18,118,455,100,11,80,16,8,400,12,6,20,35),
 (9,1200,380,24,20,122,470,100,12,90,18,9,450,12,6,20,40),
 (10,1600,410,26,22,126,485,100,13,100,20,10,500,12,6,20,45);

-- Weapons: 0 and 1 a new player holds, 2 and 3 the village shop sells, 4 the boss gives, 9 the draw gives.
-- Level L adds (L-1) * AtkFix/DefFix/HpFix/StaminaFix; SpendType 0 money, 1 diamonds.
CREATE TABLE Weapon (ID INTEGER PRIMARY KEY, Name TEXT, Desc TEXT, BaseAtk INTEGER, BaseDef INTEGER, BaseHp INTEGER,
  ScoreRate INTEGER, MaxEnhance INTEGER, Price INTEGER, SpendType INTEGER, AtkFix INTEGER, DefFix INTEGER,
  HpFix INTEGER, EnhanceCost INTEGER, BaseStamina INTEGER, StaminaFix INTEGER, IconIndex INTEGER, PicIndex INTEGER);
INSERT INTO Weapon (ID,Name,Desc,BaseAtk,BaseDef,BaseHp,ScoreRate,MaxEnhance,Price,SpendType,AtkFix,DefFix,HpFix,EnhanceCost,BaseStamina,StaminaFix,IconIndex,PicIndex) VALUES
 (0,'木刀','练习用的木刀。',5,0,0,100,5,0,0,1,0,0,30,0,0,6000,6500),
 (1,'铁刀','普通的铁刀。',8,1,10,100,5,100,0,2,0,5,50,5,1,6001,6501),
 (2,'疾风刃','轻快的短刀，加体力。',10,1,10,110,5,300,0,2,0,5,80,10,2,6002,6502),
 (3,'铁甲刀','厚重的刀，加防御。',12,4,30,110,5,20,1,2,1,10,100,0,0,6003,6503),
 (4,'鬼斩','击败凯得到的刀。',18,3,20,130,5,0,0,3,1,10,150,10,2,6004,6504),
 (9,'妖刀','抽奖得到的妖刀。',20,2,20,150,5,0,0,3,1,10,200,10,2,6009,6509);

-- Items: category = ID/1000 (0..6), contiguous IDs per shop category. 0: kept (a new player holds
-- 1, 2, 4); 1: stage boosts, ExpFix..RageFix in percent of the stat (120 = x1.2, 0 = unchanged;
-- 1000 and 1001 exclude each other); 2/3/4: shop tabs, used at once (ShoesFix action points,
-- MoneyFix coins, DiamondFix diamonds); 5: skills, MaxCount = top skill level.
-- SpendType 0 coins, 1 diamonds, 4 blue diamonds (charged as diamonds). Coins 10000 and diamonds
-- 10001 are not items.
CREATE TABLE Item (ID INTEGER PRIMARY KEY CHECK (ID >= 0 AND ID < 7000), Name TEXT, Desc TEXT, Price INTEGER,
  SpendType INTEGER, IconIndex INTEGER, PicIndex INTEGER, ExpFix INTEGER, AtkFix INTEGER, DefFix INTEGER,
  HpFix INTEGER, StaminaFix INTEGER, RageFix INTEGER, ShoesFix INTEGER, MoneyFix INTEGER, DiamondFix INTEGER,
  MaxCount INTEGER);
INSERT INTO Item (ID,Name,Desc,Price,SpendType,IconIndex,PicIndex,ExpFix,AtkFix,DefFix,HpFix,StaminaFix,RageFix,ShoesFix,MoneyFix,DiamondFix,MaxCount) VALUES
 (1,'苦无','投掷用的苦无。',0,0,7001,7501,0,0,0,0,0,0,0,0,0,99),
 (2,'烟雾弹','逃跑用的烟雾弹。',0,0,7002,7502,0,0,0,0,0,0,0,0,0,99),
 (4,'替身木','替你挨一刀的木头。',0,0,7004,7504,0,0,0,0,0,0,0,0,0,99),
 (1000,'攻击丸','本关攻击+20%。',50,0,1000,1500,0,120,0,0,0,0,0,0,0,99),
 (1001,'大攻击丸','本关攻击+50%，不与攻击丸同用。',20,1,1001,1501,0,150,0,0,0,0,0,0,0,99),
 (1002,'护身符','本关防御+30%。',60,0,1002,1502,0,0,130,0,0,0,0,0,0,99),
 (1003,'经验书','本关经验+50%。',80,0,1003,1503,150,0,0,0,0,0,0,0,0,99),
 (1004,'回春丹','本关生命+30%。',60,0,1004,1504,0,0,0,130,0,0,0,0,0,99),
 (2000,'草鞋','体力+5。',10,1,2000,2500,0,0,0,0,0,0,5,0,0,0),
 (2001,'布鞋','体力+10。',18,1,2001,2501,0,0,0,0,0,0,10,0,0,0),
 (2002,'疾风靴','体力+30。',50,1,2002,2502,0,0,0,0,0,0,30,0,0,0),
 (2003,'远行靴','体力+3，金币买。',500,0,2003,2503,0,0,0,0,0,0,3,0,0,0),
 (3000,'小钱袋','金币+500。',10,1,3000,3500,0,0,0,0,0,0,0,500,0,0),
 (3001,'中钱袋','金币+1200。',20,1,3001,3501,0,0,0,0,0,0,0,1200,0,0),
 (3002,'大钱袋','金币+3500。',50,1,3002,3502,0,0,0,0,0,0,0,3500,0,0),
 (4000,'一把钻石','钻石+60。',6,4,4000,4500,0,0,0,0,0,0,0,0,60,0),
 (4001,'一袋钻石','钻石+300。',30,4,4001,4501,0,0,0,0,0,0,0,0,300,0),
 (4002,'一箱钻石','钻石+680。',68,4,4002,4502,0,0,0,0,0,0,0,0,680,0),
 (5000,'斩击','基本的斩击。',0,0,5000,5500,0,0,0,0,0,0,0,0,0,3),
 (5001,'无敌','一段时间内不受伤害。',0,0,5001,5501,0,0,0,0,0,0,0,0,0,3),
 (5002,'格挡','被动：砍得动护甲。',0,0,5002,5502,0,0,0,0,0,0,0,0,0,3),
 (5003,'剑圣','一段时间内攻击提升。',0,0,5003,5503,0,0,0,0,0,0,0,0,0,3),
 (5004,'鬼甲','一段时间内防御提升。',0,0,5004,5504,0,0,0,0,0,0,0,0,0,3),
 (5005,'忍术','一段时间内攻击小幅提升。',0,0,5005,5505,0,0,0,0,0,0,0,0,0,3),
 (5006,'疾风','一段时间内不耗体力。',0,0,5006,5506,0,0,0,0,0,0,0,0,0,3),
 (5007,'连斩','一段时间内得分提升。',0,0,5007,5507,0,0,0,0,0,0,0,0,0,3);

-- One row per (skill, level) up to the skill's MaxCount. Duration and CD in 1/100 s (CD > 0);
-- UpgradeCost = coins from this level to the next (0 at the top); Damage/Defensive = attack/defence
-- factor in percent while active (0 = unchanged; for 5002 Damage is the parry factor); Factor = score
-- bonus in percent (5007).
CREATE TABLE SkillAttribute (ID INTEGER PRIMARY KEY, SkillID INTEGER, Level INTEGER, Duration INTEGER, CD INTEGER,
  UpgradeCost INTEGER, Damage INTEGER, Defensive INTEGER, Factor INTEGER, Desc TEXT, UNIQUE (SkillID, Level));
INSERT INTO SkillAttribute (ID,SkillID,Level,Duration,CD,UpgradeCost,Damage,Defensive,Factor,Desc) VALUES
 (1,5000,1,100,300,200,100,0,0,'Lv1，攻击100%，持续1秒，冷却3秒。'),
 (2,5000,2,100,300,500,120,0,0,'Lv2，攻击120%，持续1秒，冷却3秒。'),
 (3,5000,3,100,300,0,140,0,0,'Lv3，攻击140%，持续1秒，冷却3秒。'),
 (4,5001,1,300,2000,200,0,0,0,'Lv1，持续3秒，冷却20秒。'),
 (5,5001,2,400,1800,500,0,0,0,'Lv2，持续4秒，冷却18秒。'),
 (6,5001,3,500,1600,0,0,0,0,'Lv3，持续5秒，冷却16秒。'),
 (7,5002,1,100,100,200,30,0,0,'Lv1，护甲伤害30%，冷却1秒。'),
 (8,5002,2,100,100,500,50,0,0,'Lv2，护甲伤害50%，冷却1秒。'),
 (9,5002,3,100,100,0,70,0,0,'Lv3，护甲伤害70%，冷却1秒。'),
 (10,5003,1,500,1500,200,150,0,0,'Lv1，攻击150%，持续5秒，冷却15秒。'),
 (11,5003,2,600,1400,500,175,0,0,'Lv2，攻击175%，持续6秒，冷却14秒。'),
 (12,5003,3,700,1300,0,200,0,0,'Lv3，攻击200%，持续7秒，冷却13秒。'),
 (13,5004,1,500,1500,200,0,150,0,'Lv1，防御150%，持续5秒，冷却15秒。'),
 (14,5004,2,600,1400,500,0,175,0,'Lv2，防御175%，持续6秒，冷却14秒。'),
 (15,5004,3,700,1300,0,0,200,0,'Lv3，防御200%，持续7秒，冷却13秒。'),
 (16,5005,1,300,1500,200,120,0,0,'Lv1，攻击120%，持续3秒，冷却15秒。'),
 (17,5005,2,300,1500,500,140,0,0,'Lv2，攻击140%，持续3秒，冷却15秒。'),
 (18,5005,3,300,1500,0,160,0,0,'Lv3，攻击160%，持续3秒，冷却15秒。'),
 (19,5006,1,300,2000,200,0,0,0,'Lv1，持续3秒，冷却20秒。'),
 (20,5006,2,400,1800,500,0,0,0,'Lv2，持续4秒，冷却18秒。'),
 (21,5006,3,500,1600,0,0,0,0,'Lv3，持续5秒，冷却16秒。'),
 (22,5007,1,500,2000,200,0,0,20,'Lv1，得分+20%，持续5秒，冷却20秒。'),
 (23,5007,2,600,2000,500,0,0,35,'Lv2，得分+35%，持续6秒，冷却20秒。'),
 (24,5007,3,700,2000,0,0,0,50,'Lv3，得分+50%，持续7秒，冷却20秒。');

-- Sign-in days 1..7 and the 3 activity chests, read by row order: "itemID,itemType,count;..."
-- (itemType = ID/1000, read but unused; 10000 coins, 10001 diamonds).
CREATE TABLE SI (ID INTEGER PRIMARY KEY, IList TEXT NOT NULL);
INSERT INTO SI (ID,IList) VALUES
 (1,'10000,10,200'),
 (2,'1000,1,1'),
 (3,'10001,10,10'),
 (4,'1002,1,1'),
 (5,'10000,10,500'),
 (6,'1003,1,2'),
 (7,'10001,10,30;1001,1,1');
CREATE TABLE ActiveReward (ID INTEGER PRIMARY KEY, Rewards TEXT NOT NULL);
INSERT INTO ActiveReward (ID,Rewards) VALUES
 (1,'10000,10,300;1000,1,1'),
 (2,'10001,10,20'),
 (3,'1003,1,1;10000,10,100');

-- TypeCode 0 village, 1 battle, 2 boss; Links = linked node IDs "3,7,12"; Desc keeps \n as two
-- characters (PageVillage turns them into a line break).
CREATE TABLE map (ID INTEGER PRIMARY KEY, Name TEXT, Desc TEXT, PosX REAL, PosY REAL,
  TypeCode INTEGER, LevelID INTEGER, Links TEXT DEFAULT '');
INSERT INTO map (ID,Name,Desc,PosX,PosY,TypeCode,LevelID,Links) VALUES
 (0,'S1Village1','山脚下的小村子。\n村长在等你回来。',-8.0,-2.0,0,0,'1'),
 (1,'S1Level1','村外小路，有几个蓝衣忍者。',-4.0,0.0,1,1,'0,2'),
 (2,'S1Level2','竹林里有埋伏。',0.0,1.0,1,2,'1,5'),
 (3,'S1Level3','断桥，过桥要交钱。',7.0,3.0,1,3,'5,4'),
 (4,'S1Boss','凯的山寨。',10.0,5.0,2,4,'3'),
 (5,'S1Village2','山腰的村子。\n有铁匠铺和杂货店。',4.0,0.0,0,5,'2,3');

-- Node events, run in ID order. EventType 0 on arriving at the node, 1 after winning its stage
-- (PassLevel). Condition "item,param,mark,value" joined by ';' (item 0 CharaLv of chara param,
-- 1 Money, 2 NodeState = stars of node param, 3 EventState = node param has (value>0) / has no
-- (value=0) completed event, 4 ItemCount of item param, 6 NodeMenuShowCt; mark 0 <, 1 <=, 2 >,
-- 3 >=, 4 ==, 5 !=). Action = EventEnum, P1 its ints. Repeat 1 = not recorded as done (the
-- village shop lists are filled again on every arrival). TeleportTo comes last in its list: the
-- arrival replaces the events still queued.
-- For a new player (Lv1, 100 coins, items 1:5 2:3 4:1, nothing done, stars 0) these pass:
-- 4 (item 1 > 0), 5 (coins >= 50), 18 (coins >= 30), 19 (item 1 > 0), 22 (node 4 nothing done);
-- these fail: 1 (node 1 stars >= 1), 11 (Lv >= 2), 16 (node 4 something done); 12 needs a node
-- menu shown before. Arriving at S1Village1 and S1Level1 runs nothing for a new player.
CREATE TABLE Events (ID INTEGER, NodeID INTEGER, Name TEXT DEFAULT '', EventType INTEGER DEFAULT 0,
  Condition TEXT DEFAULT '', Action INTEGER, P1 TEXT DEFAULT '', Repeat INTEGER DEFAULT 0);
INSERT INTO Events (ID,NodeID,Name,EventType,Condition,Action,P1,Repeat) VALUES
 (1,0,'elder',0,'2,1,3,1',0,'1',0),
 (2,1,'open node 2',1,'',3,'2',0),
 (3,1,'open way 1',1,'',5,'1',0),
 (4,2,'scout',0,'4,1,2,0',0,'2',0),
 (5,2,'gift',0,'1,0,3,50',1,'1000,1001',0),
 (6,2,'open node 5',1,'',3,'5',0),
 (7,2,'open way 2',1,'',5,'2',0),
 (8,5,'villager',0,'',0,'3',0),
 (9,5,'smith',0,'',7,'2,3',1),
 (10,5,'store',0,'',14,'1000,1002,1003',1),
 (11,5,'master',0,'0,0,3,2;1,0,3,0',4,'5001,5003',0),
 (12,5,'slot',0,'6,0,3,1',16,'1',0),
 (13,5,'open node 3',0,'',3,'3',0),
 (14,5,'open way 3',0,'',5,'3',0),
 (15,5,'beacon',0,'',9,'1',0),
 (16,5,'awake',0,'3,4,3,1',11,'',0),
 (17,3,'bridge',0,'',0,'4',0),
 (18,3,'toll',0,'1,0,3,30',12,'30',0),
 (19,3,'search',0,'4,1,2,0',13,'1',0),
 (20,3,'open node 4',1,'',3,'4',0),
 (21,3,'open way 4',1,'',5,'4',0),
 (22,4,'taunt',0,'3,4,4,0',0,'5',0),
 (23,4,'victory',1,'',0,'6',0),
 (24,4,'blade',1,'',2,'4',0),
 (25,4,'beacon off',1,'',10,'1',0),
 (26,4,'close way 4',1,'',6,'4',0),
 (27,4,'close node 4',1,'',8,'4',0),
 (28,4,'home',1,'',15,'0',0);

-- Talks: Content = "portrait|name|text|..." (portrait -1 Lan with her own name, -2 none, n CharaIcons[n]).
CREATE TABLE Scenario (TalkID INTEGER PRIMARY KEY, Content TEXT NOT NULL);
INSERT INTO Scenario (TalkID,Content) VALUES
 (1,'-2|村长|你打赢了第一仗，岚。|-1|岚|前面还有敌人吗？|-2|村长|顺着山路走，下一个村子有商店。'),
 (2,'-2|斥候|竹林里有忍者埋伏。|-2|斥候|带上这些药丸。|-1|岚|多谢。'),
 (3,'-2|村民|欢迎来到山腰村。|-2|村民|铁匠铺里有好刀卖。|-1|岚|我去看看。'),
 (4,'-2|守桥人|过桥要交三十金币。|-1|岚|……好吧。'),
 (5,'-2|凯|来得正好，受死吧！|-1|岚|该结束了。'),
 (6,'-2|凯|不可能……|0|岚|回村子去吧。');
