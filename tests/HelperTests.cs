/*
 * Exercises the helper libraries: the object pool, XML file utilities, grid filters, border
 * tracing, noise sampling, physics explosions and small math and conversion extensions. Each test
 * sets up plain objects or arrays, calls a static helper and compares the result with worked
 * values, so the numbers here fix what those helpers must return. The pool test runs on the host's
 * fake scene and advances a frame wherever it checks that destroyed objects are gone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HelperTests : Host
{
    /// <summary>
    /// Counts the direct children of folder whose own active flag is set. The state of their
    /// parents is not considered.
    /// </summary>
    static int Active(Transform folder)
    {
        int active = 0;
        foreach (Transform child in folder)
        {
            active += child.gameObject.activeSelf ? 1 : 0;
        }
        return active;
    }

    [Fact]
    public void GameObjectPoolHandsOutCopiesAndGrowsToItsLimit()
    {
        Prefab("Prefabs/Effects/Spark");
        // Makes three copies up front, all inactive. The later counts fit a growth step of 2,
        // capped at 6 copies.
        GameObjectPoolHandle handle = GameObjectPool.SetUpPool("Prefabs/Effects/Spark", 3, 2, true, 6, null);
        Transform folder = GameObject.Find("GameObjectPools").transform.FindChild("SparkPool");
        Assert.Equal(3, folder.childCount);
        Assert.Equal(0, Active(folder));
        Assert.Equal("Spark", folder.GetChild(0).gameObject.name);
        // Asking by path or by the loaded prefab reaches the same pool. Two copies become active
        // and only one pool is registered.
        GameObjectPool.SetUpPool("Prefabs/Effects/Spark").Generate();
        GameObjectPool.SetUpPool(Resources.Load<GameObject>("Prefabs/Effects/Spark")).Generate();
        Assert.Equal(2, Active(folder));
        Assert.Single(GameObjectPool.GOPool);

        GameObject level = Make("Level");
        // Giving a parent puts a separate SparkPool folder under it instead of under
        // GameObjectPools.
        GameObjectPool.SetUpPool("Prefabs/Effects/Spark", 1, 1, false, 0, level.transform).Generate();
        Assert.Equal(1, Active(level.transform.FindChild("SparkPool")));
        // Without counts, a pool is filled with five copies.
        GameObjectPool.SetUpPool(Make("Smoke"));
        Assert.Equal(5, GameObject.Find("GameObjectPools").transform.FindChild("SmokePool").childCount);

        // The third request uses the last free copy. The fourth forces a grow of 2, giving 5
        // children.
        handle.Generate();
        handle.Generate();
        Assert.Equal(5, folder.childCount);
        // The fifth request uses a free copy, and the sixth grows the pool only to the cap of 6. A
        // seventh request returns null, with all six active.
        handle.Generate();
        handle.Generate();
        Assert.Equal(6, folder.childCount);
        Assert.Null(handle.Generate());
        Assert.Equal(6, Active(folder));

        // Clearing destroys the old folder on the next frame. The check uses == because a
        // destroyed Unity object compares equal to null. An empty SparkPool folder is then found
        // under GameObjectPools.
        GameObjectPool.ClearPool(GameObjectPool.FindPoolInfo(0));
        Engine.Frame(0.01f);
        Assert.True(folder == null);
        Assert.Equal(0, GameObject.Find("GameObjectPools").transform.FindChild("SparkPool").childCount);
        // CleanUp only empties the registry and leaves the SmokePool objects in the scene.
        // ClearAll also removes them after a frame, and a new pool request rebuilds SparkPool with
        // the default five copies.
        GameObjectPool.CleanUp();
        Assert.Empty(GameObjectPool.GOPool);
        Assert.NotNull(GameObject.Find("SmokePool"));
        GameObjectPool.SetUpPool("Prefabs/Effects/Spark");
        GameObjectPool.ClearAll();
        Assert.Empty(GameObjectPool.GOPool);
        GameObjectPool.SetUpPool("Prefabs/Effects/Spark");
        Engine.Frame(0.01f);
        Assert.Null(GameObject.Find("SmokePool"));
        Assert.Equal(5, GameObject.Find("GameObjectPools").transform.FindChild("SparkPool").childCount);
    }

    [Fact]
    public void FileUtilitiesRoundTripsXmlThroughFilesAndResources()
    {
        // A unique temp file keeps runs apart. It is deleted afterwards so the failing read can be
        // checked.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        Assert.True(FileUtilities.XmlWriter(path, new PlayerData { vehicle = 4 }));
        Assert.True(FileUtilities.XmlReader(path, out PlayerData read));
        Assert.Equal(4, read.vehicle);
        Resources.Add("Data/Player", new TextAsset(File.ReadAllText(path)));
        File.Delete(path);
        // A failed read returns false and sets the out value to null.
        Assert.False(FileUtilities.XmlReader(path, out read));
        Assert.Null(read);
        Assert.True(FileUtilities.XmlResourceReader("Data/Player", out read));
        Assert.Equal(4, read.vehicle);
        Assert.False(FileUtilities.XmlResourceReader("Data/Missing", out read));
    }

    [Fact]
    public void FiltersAverageAndTakeTheMedian()
    {
        // Three rows of four ones. The centre of a full 3×3 neighbourhood averages to 1, while
        // border and out-of-range positions return the pinned fractions 4/9 and 3/9 instead of
        // throwing.
        float[,] ones = { { 1, 1, 1, 1 }, { 1, 1, 1, 1 }, { 1, 1, 1, 1 } };
        Assert.Equal(1, Filters.NinePointLowPassFilter(ones, 1, 1), 5);
        Assert.Equal(4f / 9, Filters.NinePointLowPassFilter(ones, 2, 0), 5);
        Assert.Equal(4f / 9, Filters.NinePointLowPassFilter(ones, 0, 1), 5);
        Assert.Equal(3f / 9, Filters.NinePointLowPassFilter(ones, 3, 2), 5);
        Assert.Equal(3f / 9, Filters.NinePointLowPassFilter(ones, -5, 9), 5);

        float[,] spike = { { 0, 0, 0 }, { 0, 5, 0 }, { 0, 0, 0 } };
        // Eight zeros and one 5 give a median of 0. Radius 0 returns the cell itself, and the last
        // assert shows the matrix is not written to.
        Assert.Equal(0, Filters.MedianFilter(spike, 1, 1, 1));
        Assert.Equal(1, Filters.MedianFilter(spike, 0, 0, 1));
        Assert.Equal(5, Filters.MedianFilter(spike, 1, 1, 0));
        Assert.Equal(5, spike[1, 1]);
    }

    [Fact]
    public void MooreNeighborTracesEachBlobsBorder()
    {
        float[,] matrix = new float[5, 5];
        matrix[1, 1] = matrix[1, 2] = matrix[2, 1] = matrix[2, 2] = 1;
        matrix[4, 4] = 2;
        // Any non-zero cell counts as filled, so the 2×2 block and the lone 2 form two borders.
        // The block is walked (1,1), (1,2), (2,2), (2,1).
        List<List<Vector2>> borders = MooreNeighbor.FindBorders(matrix);
        Assert.Equal(2, borders.Count);
        Assert.Equal(new[] { new Vector2(1, 1), new Vector2(1, 2), new Vector2(2, 2), new Vector2(2, 1) }, borders[0]);
        Assert.Equal(new[] { new Vector2(4, 4) }, borders[1]);
        float[,] edges = new float[3, 3];
        edges[0, 0] = edges[2, 1] = edges[0, 2] = 1;
        // Three separate cells on the array edge each give their own border, so tracing there
        // stays inside the array.
        Assert.Equal(3, MooreNeighbor.FindBorders(edges).Count);

        Color[] pixels = new Color[16];
        pixels[0] = pixels[5] = pixels[6] = pixels[9] = pixels[10] = Color.white;
        // TestStart returns the same array it was given. It greys the pixels at 0, 5 and 6, while
        // 9 and 10 stay white.
        Assert.Same(pixels, MooreNeighbor.TestStart(pixels, 4, 4, Color.white));
        Assert.Equal(new[] { Color.grey, Color.grey, Color.grey, Color.white, Color.white }, new[] { pixels[0], pixels[5], pixels[6], pixels[9], pixels[10] });
    }

    [Fact]
    public void NoiseSamplersStayInRangeAndLoop()
    {
        List<Func<float, float>> looping = new List<Func<float, float>>
        {
            x => NoiseHelper.SampleLooping1DSimplex(x, 4, 2, 0.5f, 1, 3, 10),
            x => NoiseHelper.SampleLooping1DSimplex(x, 4, 0.5f, 3, 10),
            x => NoiseHelper.SampleLooping1DSimplexSmoothed(x, 4, 10),
        };
        HashSet<float> seen = new HashSet<float>();
        // Stepping by 0.13 from 0 to 12 covers three periods. Each looping sampler must stay in
        // [-1, 1] and repeat after 4 to three decimals.
        for (float x = 0; x < 12; x += 0.13f)
        {
            foreach (Func<float, float> sample in looping)
            {
                Assert.InRange(sample(x), -1, 1);
                Assert.Equal(sample(x), sample(x + 4), 3);
                seen.Add(sample(x));
            }
            Assert.InRange(NoiseHelper.SampleLooping1DSimplex(x, 4, 1, 0.5f, 3, 10), -1, 1);
            Assert.InRange(NoiseHelper.Sample2DSimplex(x, x * 0.7f, 2, 0.5f, 1, 4), -1, 1);
            // Ridged samples lie in [0, 1] and repeat exactly for the same input.
            Assert.InRange(NoiseHelper.Sample2DRidgedSimplex(x, -x, 3), 0, 1);
            Assert.Equal(NoiseHelper.Sample2DRidgedSimplex(x, 1, 3), NoiseHelper.Sample2DRidgedSimplex(x, 1, 3));
            seen.Add(NoiseHelper.Sample2DSimplex(x, 1, 2, 0.5f, 1, 4));
        }
        // More than 100 distinct values shows the samplers are not returning a constant.
        Assert.True(seen.Count > 100);
    }

    /// <summary>
    /// Makes a body on layer 8 by default, with a collider so the explosion overlap can find it.
    /// </summary>
    static Rigidbody Body(float x, float y, int layer = 8)
    {
        GameObject go = Make("Body", null, x, y);
        go.layer = layer;
        go.AddComponent<Collider>();
        return go.AddComponent<Rigidbody>();
    }

    [Fact]
    public void PhysicsEffectsPushAndHurtWhatIsInRange()
    {
        Rigidbody near = Body(2, 0), above = Body(0, 3), centre = Body(0, 0), far = Body(5, 0), other = Body(1, 0, 9);
        centre.transform.rotation = Quaternion.Euler(0, 0, 90);
        // Radius 4, force 10, layer 8 only. The body at distance 2 gets 7.5 and the one at 3 gets
        // 6.25, each pushed away from the centre. The body at 5 is out of range, and the layer 9
        // body is masked out.
        PhysicsEffects.CreateExpolsionExpForce(Vector3.zero, 4, 10, 1 << 8);
        Assert.Equal(new Vector3(7.5f, 0, 0), near.velocity);
        Assert.Equal(new Vector3(0, 6.25f, 0), above.velocity);
        Assert.Equal(Vector3.zero, far.velocity + other.velocity);

        near.velocity = above.velocity = Vector3.zero;
        // These values match 10 × (1 − (d/4)²): 10 × 0.75 = 7.5 at d 2, and 10 × 0.4375 = 4.375 at
        // d 3. The rotated body at the centre gets the full 10, along −x.
        PhysicsEffects.CreateExpolsionAddForce(Vector3.zero, 4, 10, 1 << 8);
        Assert.Equal(new Vector3(7.5f, 0, 0), near.velocity);
        Assert.Equal(new Vector3(0, 4.375f, 0), above.velocity);
        Assert.Equal(new Vector3(-10, 0, 0), centre.velocity);

        List<int> damage = new List<int>();
        foreach (float x in new[] { 2f, 4f, 5f })
        {
            // Places bodies with hurt boxes on layer 15 at distances 2, 4 and 5.
            Body(x, 0, 15).gameObject.AddComponent<HurtBox>().hurtEvent += d => damage.Add(d.damage);
        }
        near.velocity = Vector3.zero;
        // With mask 0 nothing is pushed, yet the hurt boxes within radius 4 are damaged. The one
        // at distance 2 takes 8, the one at the edge takes 1, and the one at 5 takes nothing.
        PhysicsEffects.CreateHurtingExpolsionAddForce(Vector3.zero, 4, 10, 0, new DamageData(null, Alliance.EVIL, 10, 1, DamageType.GENERAL));
        Assert.Equal(new[] { 8, 1 }, damage);
        Assert.Equal(Vector3.zero, near.velocity);
    }

    [Fact]
    public void SpecialMathSolvesCirclesAndTrianglesAndWeighsRandomPicks()
    {
        // Angles are in degrees: a quarter turn on radius 2 covers 2 × π/2 = π, and the inverse
        // calls return 90. The adjacent side is 2·cos 60° = 1 and the opposite side is 2·sin 30° =
        // 1.
        Assert.Equal(Mathf.PI, SpecialMath.SolvePeripheralSpeed(2, 90), 5);
        Assert.Equal(90, SpecialMath.SolveAngularSpeedFromPeripheral(2, Mathf.PI), 4);
        Assert.Equal(Mathf.PI, SpecialMath.SolveArc(90, 2), 5);
        Assert.Equal(90, SpecialMath.SolveAngleFromArc(Mathf.PI, 2), 4);
        Assert.Equal(1, SpecialMath.SolveAdjacent(60, 2), 5);
        Assert.Equal(1, SpecialMath.SolveOpposite(30, 2), 5);

        int[] picks = new int[3];
        for (int i = 0; i < 4000; i++)
        {
            // Weights 1, 0, 3. Index 1 is never picked, and index 0 should come up about a quarter
            // of 4000 times, hence the 850–1150 window.
            picks[SpecialMath.WeightedRandom(new[] { 1f, 0f, 3f })]++;
        }
        Assert.Equal(0, picks[1]);
        Assert.InRange(picks[0], 850, 1150);
    }

    [Fact]
    public void ExtensionMethodsConvertBetweenIntAndBool()
    {
        // Any non-zero int, negative included, converts to true.
        Assert.Equal(new[] { false, true, true }, new[] { 0.ToBool(), 1.ToBool(), (-3).ToBool() });
        Assert.Equal(new[] { 1, 0 }, new[] { true.ToInt(), false.ToInt() });
    }
}
