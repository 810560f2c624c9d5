/*
 * Spawns and recycles hoops from a pooled Circle prefab through StackManager, placing each new
 * hoop 4.8 units right of the last one in scene. Awake loads the prefabs from Resources when none
 * are assigned and registers the three pool entries. CreatFirstCircle loads the skin sprites and
 * sets up four hoops. Each hoop's creatEnemyAct points at CreatEnemy, so a hoop leaving behind the
 * ball spawns its replacement and the count stays steady. allCircleInScene keeps hoops in spawn
 * order; allCircleDic maps each pooled GameObject to its current Circle record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public GameObject circlePrefab;
    public GameObject starPrefab;
    public GameObject audioSourcePrefab;
    public int id;

    public List<Circle> allCircleInScene = new List<Circle>();
    public Dictionary<GameObject, Circle> allCircleDic = new Dictionary<GameObject, Circle>();
    public Dictionary<int, AllEnemyState> allEnemysDic = new Dictionary<int, AllEnemyState>();


    private Sprite[] sprite = new Sprite[2];

    void Awake()
    {
      

        if (circlePrefab == null)
        {
            circlePrefab = Resources.Load<GameObject>("Circle");
            starPrefab = Resources.Load<GameObject>("Star");
            audioSourcePrefab = Resources.Load<GameObject>("AudioSource");
            // The id counter starts at 1000 only when the prefabs were loaded here.
            id = 1000;
        }
        StackManager.allObjPropertyDic["Circle"] = new ObjProperty("Circle", circlePrefab);
        StackManager.allObjPropertyDic["Star"] = new ObjProperty("Star", starPrefab);
        StackManager.allObjPropertyDic["AudioSource"] = new ObjProperty("AudioSource", audioSourcePrefab);
       

    }
    public void CreatFirstCircle()
    {
        // Creat assigns these sprites, so they must be loaded before any hoop is created.
        sprite[0] = Resources.Load<Sprite>("Texture/Skin/" + BasketBallGame.instance.mySet.allBeUsedSkinDic["circle"].iconName1);
        sprite[1] = Resources.Load<Sprite>("Texture/Skin/" + BasketBallGame.instance.mySet.allBeUsedSkinDic["circle"].iconName2);

        GameObject firstCircle = this.Creat();
        firstCircle.transform.position = new Vector3(2.3f, 1, 0);
        // The first hoop is placed at a fixed position and skips the per-id layout lookup.
        firstCircle.GetComponent<Enemy>().creatEnemyAct = CreatEnemy;
        allCircleDic[firstCircle].thisEnemy.OnStart();
        // Four hoops in total; with an empty list at the start, the others follow at 4.8-unit
        // steps, e.g. x 7.1, 11.9, 16.7.
        for (int i = 0; i < 3; i++)
        {
            CreatEnemy();
        }
    }

    public void CircleState()
    {
        float tempY = 0;
        bool tempCanMove = false;
        float tempAngle = 0;
        // Layouts cover ids 1010–1100, so earlier hoops keep the position from Creat. y is drawn
        // from [−2.3, 2.5). The angle is 0 for 80 of the 100 integer rolls, otherwise a tilt
        // within ±15°. Movement is chosen for rolls 90–99, a 10% chance.
        for (int i = 1010; i <= 1100; i++)
        {
            tempY = UnityEngine.Random.Range(-2.3f, 2.5f);
            tempAngle = UnityEngine.Random.Range(0, 100) <= 79 ? 0 : UnityEngine.Random.Range(-15f, 15f);
            tempCanMove = i <= 20 ? false : UnityEngine.Random.Range(0, 100) > 89;
            allEnemysDic[i] = new AllEnemyState
            {
               vy = tempY,
               move = tempCanMove,
               angle = tempAngle,
            };
        }

    }

    void Update()
    {
        
    }

    public void CreatEnemy()
    {
        
        GameObject tempCircle = Creat();
        tempCircle.GetComponent<Enemy>().creatEnemyAct = CreatEnemy;


        #region 配置怪物
        int tempId = allCircleDic[tempCircle].id; 
        // When an entry exists, only the hoop's y changes; its x stays 4.8 units after the
        // previous hoop.
        if (allEnemysDic != null && allEnemysDic.ContainsKey(tempId))
        {
            Vector3 tempVector = tempCircle.transform.position;
            AllEnemyState tempstate = allEnemysDic[tempId];
            tempCircle.transform.position = new Vector3(tempVector.x,tempstate.vy, tempVector.z);
            allCircleDic[tempCircle].thisEnemy.angle = tempstate.angle;
            allCircleDic[tempCircle].thisEnemy.IsMove = tempstate.move;
        }
        #endregion

        allCircleDic[tempCircle].thisEnemy.OnStart();
    }

    GameObject Creat()
    {

        GameObject go = StackManager.GameObjectPop("Circle");
        go.transform.Find("CircleUp").GetComponent<SpriteRenderer>().sprite = sprite[0];
        go.transform.Find("CircleUp/DownCircle").GetComponent<SpriteRenderer>().sprite = sprite[1];

        //赋予怪物编号
        go.GetComponent<Enemy>().id = BasketBallGame.instance._EnemyManager.id;
        // Every spawn consumes a new id, including reused pooled objects.
        BasketBallGame.instance._EnemyManager.id++;

        // With no hoop in scene, the pooled object keeps whatever position it had.
        if (allCircleInScene.Count > 0)
        {
            go.transform.position = allCircleInScene[allCircleInScene.Count - 1].thisTrans.position + new Vector3(4.8f, 0, 0);
        }
        var tempCircle = new Circle(go.GetComponent<Enemy>().id, go.transform, go.transform.Find("CircleUp"), go.GetComponent<Enemy>());
        // Overwriting by GameObject gives a reused pooled object a fresh record with its new id.
        allCircleDic[go] = tempCircle;
        // Each scored hoop spawns a star at its position; Star returns itself to the pool after
        // one second.
        tempCircle.thisEnemy.creatStarAct = () => {

            GameObject tempStar = StackManager.GameObjectPop("Star");
            tempStar.transform.position = go.transform.position;
            tempStar.GetComponent<Star>().SetAct(() => {
                 StackManager.GameObjectPush(tempStar);
            });
            tempStar.SetActive(true);
        };
        // Called from Enemy.OnDis: removes the record from the scene list, then pushes the object
        // back to the pool.
        tempCircle.thisEnemy.removeSelf = () => {
            allCircleInScene.Remove(allCircleDic[go]);
            StackManager.GameObjectPush(go);
        };

        allCircleInScene.Add(allCircleDic[go]);
        return go;
    }

}
