/*
 * Scatters pickup objects of a given type on the NavMesh inside a rectangle. Each object must stay
 * at least distBetweenObjects from other pickups and at least distToCharacter from the character.
 * On a multi-core device, SpawnSupportObjects hands the request to GenerateMany, which samples
 * candidates on the main thread and filters them on a worker thread (ThreadCalculate). Update
 * instantiates the survivors once the worker clears threadOnWork, requeues any shortfall, and
 * starts queued requests one at a time. On a single core, GenerateOne places objects
 * synchronously. supObjList tracks placed objects and is trimmed through the OnRemoveObject event.
 */
using UnityEngine;
using System.Threading;
using System.Collections.Generic;

public class randomGenSupp : MonoBehaviour
{
    public float distBetweenObjects = 2;
    public float distToCharacter = 5;
    /// <summary>
    /// The x and y components give the X and Z bounds of the sampling rectangle.
    /// </summary>
    public Vector2 hiRange;
    public Vector2 lowRange;

    bool placeFound;
    float distObj;
    float distChar;

    int attemptCounter;
    /// <summary>
    /// Upper limit on candidate points tried per GenerateOne call.
    /// </summary>
    int attemptCounterMax = 200;

    /// <summary>
    /// Placed objects. The worker thread locks this list while reading it, and DeleteObjOnList
    /// locks it while removing.
    /// </summary>
    List<SupObjInfo> supObjList;
    /// <summary>
    /// Candidates of the running batch. GenerateMany fills it, the worker prunes it, and Update
    /// instantiates the entries and then clears it.
    /// </summary>
    List<SupObjInfo> queueForCheck;
    /// <summary>
    /// Requests made while a batch is running. lastIndexQueue mirrors the count and stops it at
    /// nine.
    /// </summary>
    List<QueueGeneration> queueGen;
    int lastIndexQueue;
    GameObject supportObjects;
    Transform supObjTr;
    Transform character;
    SupObjInfo tmpObj;
    /// <summary>
    /// Key that FindSOI compares list entries against.
    /// </summary>
    SupObjInfo tmpFind;

    /// <summary>
    /// threadOnWork is true from the worker's start until ThreadCalculate finishes. genOnWork stays
    /// true for the whole batch, through instantiation in Update.
    /// </summary>
    bool threadOnWork;
    bool genOnWork;
    int currentCountGeneration;
    TypeSupportObjects currentTypeGeneration;
    Thread Calculating;

    Vector3 vecUp;
    /// <summary>
    /// Character position the worker tests against. It is copied on the main thread when the batch
    /// starts and refreshed by Update while the batch runs.
    /// </summary>
    Vector3 charPosTh;
    bool multiThread;
    float frameCountTmp;
    /// <summary>
    /// Rejections in the current batch, used only for the log line.
    /// </summary>
    int countErrors;

    void Start()
    {
        supObjList = new List<SupObjInfo>(200);
        supportObjects = new GameObject("SupportObjects");
        supObjTr = supportObjects.transform;
        tmpObj = new SupObjInfo();

        character = linksFromObjects.CharacterS.transform;
        tmpFind = new SupObjInfo();

        // vecUp lifts sampled points half a unit before the distance tests, matching the 0.5 that
        // placed objects are raised above their ground hit.
        vecUp.y = 0.5f;
        queueForCheck = new List<SupObjInfo>(200);
        queueGen = new List<QueueGeneration>(10);
        if (SystemInfo.processorCount > 1)
        {
            multiThread = true;
        }
        // Thresholds are squared so the tests compare squared lengths with no square root. For
        // example, distBetweenObjects 2 gives 4, and two points 1.5 apart give 2.25 < 4 and are
        // rejected.
        distObj = distBetweenObjects * distBetweenObjects;
        distChar = distToCharacter * distToCharacter;

        // Keeps supObjList in step when a placed object is removed elsewhere.
        supportObjectsScript.OnRemoveObject += DeleteObjOnList;
        
    }

    public void SpawnSupportObjects(TypeSupportObjects type, int count)
    {
        // Multi-core runs one asynchronous batch. A single core makes count synchronous attempts,
        // and each attempt can fail without placing anything, so fewer than count objects may
        // appear.
        if (multiThread)
        {
            GenerateMany(type, count);
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                GenerateOne(type);
            }
        }
    }

    void Update()
    {
        if (genOnWork)
        {
            charPosTh = linksFromObjects.CharacterTrS.position;
            frameCountTmp = Time.frameCount;
        }

        // This runs only after the worker has cleared threadOnWork, so queueForCheck holds only
        // accepted candidates.
        if (genOnWork && !threadOnWork)
        {
            // Candidates lost to sampling or rejection are requested again. genOnWork is still
            // true here, so GenerateMany queues the request in queueGen, and the block below
            // starts it later in this same frame. For example, with count 10 and 7 survivors, a
            // request for 3 is queued.
            if (queueForCheck.Count< currentCountGeneration)
            {
                GenerateMany(currentTypeGeneration, currentCountGeneration - queueForCheck.Count);
            }
            if (queueForCheck.Count > 0)
            {
                Vector3 vecUp2 = new Vector3(0,2,0);
                Vector3 rayDown = new Vector3(0, -2, 0);
                Vector3 pointTmp;
                TypeSupportObjects typeTmp;

                RaycastHit rayCastHitFindGround;

                // Each candidate is dropped onto the collider below it by a ray cast downward from
                // 2 units above the NavMesh point. The object is placed half a unit above the hit.
                for (int i = queueForCheck.Count-1; i >-1; i--)
                {
                    pointTmp = queueForCheck[i].pos;
                    Physics.Raycast(pointTmp + vecUp2, rayDown, out rayCastHitFindGround);
                    pointTmp = rayCastHitFindGround.point;
                    pointTmp.y += 0.5f;

                    Debug.DrawRay(pointTmp, Vector3.up * 10, Color.green, 10);

                    typeTmp = queueForCheck[i].type;
                    tmpObj = new SupObjInfo();
                    tmpObj.go = Instantiate(linksFromObjects.SupportObjects[(int)typeTmp], pointTmp, Quaternion.identity) as GameObject;
                    tmpObj.go.transform.SetParent(supObjTr);
                    tmpObj.go.SetActive(true);
                    tmpObj.type = typeTmp;
                    tmpObj.pos = tmpObj.go.transform.position;
                    // The stored position is taken from the instantiated transform, which
                    // DeleteObjOnList later matches.
                    supObjList.Add(tmpObj);
                }
                queueForCheck.Clear();
            }
            currentCountGeneration = 0;
            genOnWork = false;
        }
        // Starts the oldest queued request once no batch is running. At most one request starts
        // per frame.
        if (!genOnWork && lastIndexQueue > 0)
        {
            GenerateMany(queueGen[0].type, queueGen[0].count);
            queueGen.RemoveAt(0);
            lastIndexQueue--;
        }
    }
    void GenerateMany(TypeSupportObjects type, int count)
    {
        // Only one batch runs at a time. A call made during a batch is queued instead, and nothing
        // happens when nine requests are already waiting.
        if (!genOnWork)
        {
            genOnWork = true;
            threadOnWork = true;

            Vector3 newGenPos;
            int iter = 0;
            int counter;

            do
            {
                // Each candidate gets up to 5 random tries to hit the NavMesh. A candidate that
                // misses all of them is skipped, so queueForCheck can end up shorter than count.
                counter = 5;
                NavMeshHit hit;
                bool sampleSuccess = false;
                do
                {
                    counter--;
                    newGenPos.x = Random.Range(lowRange.x, hiRange.x);
                    newGenPos.z = Random.Range(lowRange.y, hiRange.y);
                    // Sampling starts at height 25 and searches up to 26 units over all areas
                    // (mask -1).
                    newGenPos.y = 25;
                    if (NavMesh.SamplePosition(newGenPos, out hit, 26, -1))
                    {
                        sampleSuccess = true;
                    }
                } while (!sampleSuccess && counter > 0);

                if (!sampleSuccess)
                {
                    iter++;
                    Debug.Log("Dont found cast place");
                    continue;
                }
                queueForCheck.Add(new SupObjInfo(type, hit.position));
                Debug.DrawRay(hit.position, Vector3.up * 10, Color.yellow, 10);               
                iter++;
            } while (iter < count);

            // currentCountGeneration records the requested count, not the number queued, so Update
            // can tell how many were lost.
            currentCountGeneration = count;
            currentTypeGeneration = type;
            charPosTh = linksFromObjects.CharacterTrS.position;
            frameCountTmp = Time.frameCount;

            countErrors = 0;
            // Starts a new thread for each batch. Update polls threadOnWork rather than joining
            // the thread.
            Calculating = new Thread(ThreadCalculate);
            Calculating.Start();
        }
        else
        {
            if (lastIndexQueue < 9)
            {
                lastIndexQueue++;
                queueGen.Add(new QueueGeneration(type, count));
            }
        }
    }

    /// <summary>
    /// Runs on the worker thread and prunes queueForCheck in place. It walks backwards so that
    /// RemoveAt(i) does not shift entries still to be visited. A candidate is dropped if it is too
    /// close to any placed object, to any higher-index candidate that has already survived, or to
    /// the character. Of two close candidates, the higher index is therefore kept.
    /// </summary>
    void ThreadCalculate()
    {
        Vector3 tmpPos;
        Vector3 vecTmp;

        for (int i = queueForCheck.Count-1; i  >-1; i--)
        {
            bool calc = true;
            tmpPos = queueForCheck[i].pos;
            // The candidate is raised by vecUp. Placed objects' stored positions already sit half
            // a unit above their ground hit, so both sides are compared at about the same height.
            vecTmp = tmpPos + vecUp;

            // DeleteObjOnList removes from supObjList on the main thread meanwhile.
            lock (supObjList)
            if (supObjList.Count > 0)
            {
                for (int g = supObjList.Count - 1; g > -1; g--)
                {
                    Vector3 posMassiveThread = supObjList[g].pos;
                    float magn = (vecTmp.x - posMassiveThread.x) * (vecTmp.x - posMassiveThread.x) + (vecTmp.y - posMassiveThread.y) * (vecTmp.y - posMassiveThread.y) + (vecTmp.z - posMassiveThread.z) * (vecTmp.z - posMassiveThread.z);
                    if (magn < distObj)
                    {
                        calc = false;
                        queueForCheck.RemoveAt(i);
                        countErrors++;
                        break;
                    }
                }
            }
            if (!calc) continue;
            if (i < queueForCheck.Count - 1)
            {
                for (int k = queueForCheck.Count - 1; k> i; k--)
                {
                    // Surviving candidates are raised by vecUp as well, so the comparison is like
                    // for like.
                    Vector3 posMassiveThread = queueForCheck[k].pos + vecUp;
                    float magn = (vecTmp.x - posMassiveThread.x) * (vecTmp.x - posMassiveThread.x) + (vecTmp.y - posMassiveThread.y) * (vecTmp.y - posMassiveThread.y) + (vecTmp.z - posMassiveThread.z) * (vecTmp.z - posMassiveThread.z);
                    if (magn < distObj)
                    {
                        calc = false;
                        queueForCheck.RemoveAt(i);
                        countErrors++;
                        break;
                    }
                }
            }
            
            if (!calc) continue;
            // Applies the same squared test to the character with distChar. For example,
            // distToCharacter 5 gives 25, and a candidate 4 units away gives 16 < 25 and is
            // removed.
            if ((vecTmp.x - charPosTh.x) * (vecTmp.x - charPosTh.x) + (vecTmp.y - charPosTh.y) * (vecTmp.y - charPosTh.y) + (vecTmp.z - charPosTh.z) * (vecTmp.z - charPosTh.z) < distChar)
            {
                queueForCheck.RemoveAt(i);
                countErrors++;
            }
        }
        Debug.Log("Calculating Ended: Frame " + frameCountTmp + ", Count " + queueForCheck.Count+", Errors " + countErrors);
        // Cleared only after all removals, so Update sees the finished list.
        threadOnWork = false;
    }

    /// <summary>
    /// Tries up to attemptCounterMax random points, and returns false without placing anything when
    /// none of them fits.
    /// </summary>
    bool GenerateOne(TypeSupportObjects typeG)
    {
        attemptCounter = 0;
        // The character position is read once, and every attempt is tested against it.
        Vector3 tmpPos = character.position;

        Vector3 newGenPos;
        NavMeshHit hit;

        do
        {
            attemptCounter++;
            newGenPos.x = Random.Range(lowRange.x, hiRange.x);
            newGenPos.z = Random.Range(lowRange.y, hiRange.y);
            newGenPos.y = 25;

            // When sampling fails, placeFound is false, so both checks below are skipped and
            // another attempt follows.
            placeFound = NavMesh.SamplePosition(newGenPos, out hit, 26, -1);
            Vector3 tmpPosForCheck = hit.position + vecUp;
            

            if (placeFound && supObjList.Count > 0)
            {
                // There is no break: the loop runs to the end, but a single clash is enough to
                // reject the point.
                for (int i = supObjList.Count - 1; i > -1; i--)
                {
                    Vector3 posMassive = supObjList[i].pos;
                    float magn = (tmpPosForCheck.x - posMassive.x) * (tmpPosForCheck.x - posMassive.x) + (tmpPosForCheck.y - posMassive.y) * (tmpPosForCheck.y - posMassive.y) + (tmpPosForCheck.z - posMassive.z) * (tmpPosForCheck.z - posMassive.z);
                    if (magn < distObj)
                    {
                        placeFound = false;
                    }
                }
            }

            if (placeFound)
            {
                float magn = (tmpPosForCheck.x - tmpPos.x) * (tmpPosForCheck.x - tmpPos.x) + (tmpPosForCheck.y - tmpPos.y) * (tmpPosForCheck.y - tmpPos.y) + (tmpPosForCheck.z - tmpPos.z) * (tmpPosForCheck.z - tmpPos.z);
                if (magn < distChar)
                {
                    placeFound = false;
                }
            }

        } while (!placeFound && attemptCounter < attemptCounterMax);

        if (!placeFound) return false;
        Debug.DrawRay(hit.position, Vector3.up * 10, Color.blue, 10);
        Vector3 pointTmp = hit.position;
        RaycastHit rayCastHitFindGround;
        // Uses the same ground drop as Update: a ray from 2 units above, with the object placed
        // half a unit above the hit.
        Physics.Raycast(pointTmp + new Vector3(0, 2, 0), new Vector3(0, -2, 0), out rayCastHitFindGround);
        pointTmp = rayCastHitFindGround.point;
        pointTmp.y += 0.5f;
        tmpObj = new SupObjInfo();
        tmpObj.go = Instantiate(linksFromObjects.SupportObjects[(int)typeG], pointTmp, Quaternion.identity) as GameObject;
        tmpObj.go.transform.SetParent(supObjTr);
        tmpObj.go.SetActive(true);
        tmpObj.type = typeG;
        tmpObj.pos = tmpObj.go.transform.position;
        supObjList.Add(tmpObj);
        return true;
    }

    public delegate void RemoveOnSupportObjectsListHandler(TypeSupportObjects type, Vector3 pos);

    /// <summary>
    /// Handles removal of a placed object. FindSOI matches type and position against tmpFind, and
    /// the lock keeps the worker from reading the list during the removal.
    /// </summary>
    void DeleteObjOnList(TypeSupportObjects type, Vector3 pos)
    {
        tmpFind.pos = pos;
        tmpFind.type = type;
        lock (supObjList)
        supObjList.RemoveAt(supObjList.FindIndex(FindSOI));
    }

    bool FindSOI(SupObjInfo i)
    {
        // Vector3 == in Unity is an approximate comparison, so tiny float differences still match.
        if (i.type == tmpFind.type&&i.pos==tmpFind.pos)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// pos is the sampled point while an entry is a candidate and the instantiated position once it
    /// is placed. go is set only for placed entries.
    /// </summary>
    class SupObjInfo
    {
        public TypeSupportObjects type;
        public Vector3 pos;
        public GameObject go;

        public SupObjInfo ()
        {
        }
        public SupObjInfo (TypeSupportObjects typeC, Vector3 posC)
        {
            this.type = typeC;
            this.pos = posC;
        }
    }

    /// <summary>
    /// One pending GenerateMany request.
    /// </summary>
    class QueueGeneration
    {
        public TypeSupportObjects type;
        public int count;
        public QueueGeneration()
        {
        }

        public QueueGeneration(TypeSupportObjects typeC, int countC)
        {
            this.type = typeC;
            this.count = countC;
        }
    }
}
