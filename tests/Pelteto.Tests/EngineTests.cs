/*
 * Drives game MonoBehaviours through EngineLoop, a frame runner reset before and after every test,
 * to check the FPS counter's sampling, weapon collision masks between opposing layers, and
 * TableController's adding, layout and removal of row objects. A module initializer points
 * PELTETO_DATA at a per-process temporary folder before any test runs. The assembly attribute
 * turns off parallel runs because EngineLoop and the singletons it hosts are shared static state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pelteto.Tests
{
    static class TestData
    {
        // PlayerPrefs of the tests go to a folder of their own, not the user's.
        [ModuleInitializer]
        internal static void init()
        {
            // The process id keeps two concurrent test processes from writing into one folder.
            Environment.SetEnvironmentVariable("PELTETO_DATA", Path.Combine(Path.GetTempPath(), "pelteto-tests-" + Environment.ProcessId));
        }
    }

    // The game's own MonoBehaviours, run on the engine and NGUI stand-ins frame by frame.
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// Resetting in both the constructor and Dispose means each test starts on an empty loop
        /// and leaves none of its objects for the next.
        /// </summary>
        public EngineTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void fps_counter_samples_its_updates_each_time_its_coroutine_has_waited_its_seconds()
        {
            FpsCounter counter = MonoSingleton<FpsCounter>.instance;
            Assert.Equal(0f, FpsCounter.fps);

            // Fourteen frames of 1/30 s come to about 0.47 s, and fps is still 0; two more frames
            // bring the first sample, about 30 frames per second.
            for (int i = 0; i < 14; ++i)
                EngineLoop.RunFrame(1f / 30f);
            Assert.Equal(0f, FpsCounter.fps);

            EngineLoop.RunFrame(1f / 30f);
            EngineLoop.RunFrame(1f / 30f);
            Assert.InRange(FpsCounter.fps, 29.9f, 30.1f);
            // Running frames must not replace the singleton created on first access.
            Assert.Same(counter, MonoSingleton<FpsCounter>.instance);
        }

        [Fact]
        public void a_weapon_collides_only_with_the_other_sides_bodies()
        {
            // Each body gets its own layer directly; Layers derives each side's weapon layer and
            // its collision mask from the owner's layer.
            const int allyBody = 9, enemyBody = 10;
            BaseCharacter ally = EngineLoop.CreateSceneObject("Ally", typeof(BaseCharacter)).GetComponent<BaseCharacter>();
            BaseCharacter enemy = EngineLoop.CreateSceneObject("Enemy", typeof(BaseCharacter)).GetComponent<BaseCharacter>();
            ally.gameObject.layer = allyBody;
            enemy.gameObject.layer = enemyBody;

            int allyHits = Layers.getCollisionLayerMaskOfWeapon(Layers.getWeaponLayer(ally));
            int enemyHits = Layers.getCollisionLayerMaskOfWeapon(Layers.getWeaponLayer(enemy));

            // Each side's weapon mask must include the opposing body layer and exclude its own, so
            // allies never hit allies.
            Assert.True(Layers.hasLayer(allyHits, enemyBody));
            Assert.False(Layers.hasLayer(allyHits, allyBody));
            Assert.True(Layers.hasLayer(enemyHits, allyBody));
            Assert.False(Layers.hasLayer(enemyHits, enemyBody));
        }

        /// <summary>
        /// Builds a one-column UITable with a TableController whose row prefab is a 100 by 40
        /// widget; the prefab stays outside the scene and is handed back for identity checks.
        /// </summary>
        static TableController makeTable(out GameObject prefab)
        {
            prefab = new GameObject("Row");
            UIWidget widget = prefab.AddComponent<UIWidget>();
            widget.width = 100;
            widget.height = 40;

            GameObject root = EngineLoop.CreateSceneObject("Table", typeof(UITable), typeof(TableController));
            root.GetComponent<UITable>().columns = 1;
            TableController table = root.GetComponent<TableController>();
            // itemPrefabObjects is private, so it is set by reflection; if the field is renamed
            // GetField returns null and this call throws.
            typeof(TableController).GetField("itemPrefabObjects", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(table, new[] { prefab });
            return table;
        }

        [Fact]
        public void table_controller_adds_lays_out_and_removes_its_items()
        {
            GameObject prefab;
            TableController table = makeTable(out prefab);

            GameObject first = table.addItem();
            GameObject second = table.addItem();
            GameObject third = table.addItem();
            Assert.Equal(3, table.childCounts);
            Assert.NotSame(prefab, first);
            Assert.Same(table.transform, second.transform.parent);
            // With one column each row sits one widget height below the last, so the second row's
            // y is 40 lower than the first's, compared to three decimals.
            Assert.Equal(-40f, second.transform.localPosition.y - first.transform.localPosition.y, 3);

            // Removing index 1 moves the third row into slot 1, and the layout places it 40 below
            // the first.
            table.removeAt(1);
            Assert.Equal(2, table.childCounts);
            Assert.Same(third, table.getItemObject(1));
            Assert.Equal(-40f, third.transform.localPosition.y - first.transform.localPosition.y, 3);
            Assert.Null(table.getItemObject(2));

            // The removed row is destroyed only at the end of a frame, so Unity's null comparison
            // turns true after one frame while the kept row survives.
            EngineLoop.RunFrame(1f / 30f);
            Assert.True(second == null);
            Assert.False(first == null);
        }

        [Fact]
        public void table_controller_hidden_clears_its_items_at_the_end_of_the_frame()
        {
            GameObject prefab;
            TableController table = makeTable(out prefab);
            GameObject item = table.addItem();
            table.addItem();

            // Deactivating the table does not clear its rows at once; they are still counted until
            // the next frame runs.
            table.gameObject.SetActive(false);
            Assert.Equal(2, table.childCounts);

            EngineLoop.RunFrame(1f / 30f);
            Assert.Equal(0, table.childCounts);
            Assert.True(item == null);
        }
    }
}
