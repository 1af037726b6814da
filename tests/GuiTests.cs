/*
 * Drives GUI and store components through the test host's fake engine and checks what they show
 * and report. Each test builds objects with Make or Prefab, advances time with Engine.Frame or
 * Engine.Run, and then reads text meshes, activity flags, layers and recorded callback times. Log
 * captures console output so that logged messages can be asserted. The nested PaidStore stands in
 * for an initialised purchasing backend, so a paid purchase completes synchronously inside the
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class GuiTests : Host
{
    /// <summary>
    /// Returns everything written to Console.Out while action runs. The finally block puts the
    /// previous writer back even if action throws, so later tests still write to the real console.
    /// </summary>
    static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void PopupShowsTheTextsAndCallsBackOnce()
    {
        // Kept so the test can prove that Popup shows a copy and leaves the prefab's own layer at
        // 0.
        GameObject prefabPopup = null;
        Prefab("Prefabs/GUI/Popup", go =>
        {
            PopupBehaviour behaviour = go.AddComponent<PopupBehaviour>();
            behaviour.popup = prefabPopup = Make("Popup", go);
            behaviour.body = Make("Body", behaviour.popup).AddComponent<tk2dTextMesh>();
            behaviour.okButton = Make("Ok", behaviour.popup).AddComponent<tk2dTextMesh>();
            behaviour.cancelButton = Make("Cancel", behaviour.popup).AddComponent<tk2dTextMesh>();
            // Hidden in the prefab, so the copy's asserted activeSelf must come from Popup itself.
            behaviour.popup.SetActive(false);
        });
        List<bool> answers = new List<bool>();
        // The trailing 5 is the layer set on the copy and on all three text children, as the layer
        // assertion below checks.
        PopupBehaviour.Popup(answers.Add, new Vector3(1, 2, 0), "Quit?", "Yes", "No", 5);
        PopupBehaviour popup = PopupBehaviour.Instance;
        Assert.NotSame(prefabPopup, popup.popup);
        Assert.True(popup.popup.activeSelf);
        Assert.Equal(new Vector3(1, 2, 0), popup.popup.transform.position);
        Assert.Equal(new[] { "Quit?", "Yes", "No" }, new[] { popup.body.text, popup.okButton.text, popup.cancelButton.text });
        Assert.Equal(new[] { 5, 5, 5, 5 }, new[] { popup.popup.layer, popup.body.gameObject.layer, popup.okButton.gameObject.layer, popup.cancelButton.gameObject.layer });
        Assert.Equal(0, prefabPopup.layer);

        // Only the first press reaches the callback. Cancel records false, the later OK adds
        // nothing, and the popup ends up hidden.
        popup.OnCancelPressed();
        popup.OnOkPressed();
        Assert.Equal(new[] { false }, answers);
        Assert.False(popup.popup.activeSelf);
        // The callback opens another popup from inside itself. The popup is still active after OK,
        // so the hide cannot come after the callback runs.
        PopupBehaviour.Popup(ok => { answers.Add(ok); PopupBehaviour.Popup(answers.Add); });
        Assert.Equal("Something Happened", popup.body.text);
        popup.OnOkPressed();
        Assert.True(popup.popup.activeSelf);
        popup.OnCancelPressed();
        // Holds false from the first popup, true from this OK, and false from the nested popup's
        // cancel.
        Assert.Equal(new[] { false, true, false }, answers);
    }

    /// <summary>
    /// Makes a child whose TransformerManager runs a Wobble move and appends the Time.time at which
    /// the move finishes. This lets the tests read when each wobble happened.
    /// </summary>
    static GameObject Wobbler(string name, GameObject parent, List<float> wobbles)
    {
        GameObject go = Make(name, parent);
        TransformerManager manager = go.AddComponent<TransformerManager>();
        manager.transformers.AddTransformer(new RelativeMoveTransformer { stateName = "Wobble", speed = 1000, OnDone = () => wobbles.Add(Time.time) }, manager);
        return go;
    }

    [Fact]
    public void BriefingPaintsTheAsteroidAndPopsTheUnarmedSlotsIn()
    {
        // Level 4 is displayed as Asteroid #5, one higher than the stored value.
        CampaignDataAccess.Level = 4;
        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        manager.briefingForegroundMaterial = new Material();
        manager.briefingBackgroundMaterial = new Material();
        AsteroidBehaviour asteroid = manager.asteroidBehaviour = Make("Asteroid").AddComponent<AsteroidBehaviour>();
        Renderer front = Make("Front").AddComponent<Renderer>(), back = Make("Back").AddComponent<Renderer>();
        asteroid.foregroundFillMeshes.Add(new FillMeshDataSet { fillMesh = front.gameObject });
        asteroid.backgroundFillMeshes.Add(new FillMeshDataSet { fillMesh = back.gameObject });
        asteroid.foregroundSurfaces.Add(Make("FrontSurface"));
        asteroid.backgroundSurfaces.Add(Make("BackSurface"));
        manager.bombslotParent = Make("Slots");
        List<float> wobbles = new List<float>(), buttons = new List<float>();
        for (int i = 0; i < 4; i++)
        {
            // Only slot 1 is armed, so three slots should wobble in the briefing.
            Wobbler("Slot" + i, manager.bombslotParent, wobbles).AddComponent<BombSlotBehaviour>().Armed = i == 1;
        }

        GameObject gui = Make("Briefing");
        BriefingBehaviour briefing = gui.AddComponent<BriefingBehaviour>();
        briefing.guiBehaviour = gui.AddComponent<GUIBehaviour>();
        briefing.guiBehaviour.gameManager = manager;
        briefing.levelNumberText = Make("Level", gui).AddComponent<tk2dTextMesh>();
        briefing.vehicleSprite = Make("Vehicle", gui).AddComponent<tk2dSprite>();
        briefing.nextButton = Wobbler("Next", gui, buttons);
        briefing.detonateButton = Make("Detonate", gui);
        // Records -1 when the next button is announced visible, which must come before the
        // button's own wobble time is added.
        briefing.OnNextButtonVisible += () => buttons.Add(-1);
        Engine.Frame(0.01f);
        Assert.Equal("Asteroid #5", briefing.levelNumberText.text);

        // Init swaps in the briefing materials and hides both surfaces. It keeps detonate hidden
        // while not every bomb is armed and shrinks the next button to zero scale.
        briefing.Init();
        Assert.Same(manager.briefingForegroundMaterial, front.material);
        Assert.Same(manager.briefingBackgroundMaterial, back.material);
        Assert.False(asteroid.foregroundSurfaces[0].activeSelf || asteroid.backgroundSurfaces[0].activeSelf);
        Assert.False(briefing.detonateButton.activeSelf);
        Assert.True(briefing.levelNumberText.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, briefing.nextButton.transform.localScale);
        Engine.Run(3f);
        // Times are measured from the 0.01 s first frame. The three unarmed slots finish 0.3 s
        // apart at 1.5, 1.8 and 2.1, and the next button follows at 2.4.
        Assert.Equal(new[] { 1.5f, 1.8f, 2.1f }, wobbles.ConvertAll(t => (float)Math.Round(t - 0.01f, 1)));
        Assert.Equal(2.4f, buttons[1] - 0.01f, 1);
        Assert.Equal(-1, buttons[0]);
        Assert.True(briefing.BombslotPopupDone);

        manager.areAllBombsArmed = true;
        // With every bomb armed, Init shows detonate, hides the level number and clears
        // BombslotPopupDone. A fourth wobble lands about 0.75 s after this call, at 3.76.
        briefing.Init();
        Assert.True(briefing.detonateButton.activeSelf);
        Assert.False(briefing.levelNumberText.gameObject.activeSelf);
        Assert.False(briefing.BombslotPopupDone);
        Engine.Run(0.8f);
        Assert.Equal(3.76f, wobbles[3], 1);

        // Maps vehicle index to sprite id: 0 gives 1, 1 gives 2, 2 gives 0, and 3 to 5 keep their
        // own number. Index 6 has no sprite, so the sprite is hidden.
        int[] sprites = { 1, 2, 0, 3, 4, 5 };
        for (int vehicle = 0; vehicle < 6; vehicle++)
        {
            manager.playerData.vehicle = vehicle;
            briefing.UpdateVehicleSprite();
            Assert.Equal(sprites[vehicle], briefing.vehicleSprite.spriteId);
        }
        manager.playerData.vehicle = 6;
        briefing.UpdateVehicleSprite();
        Assert.False(briefing.vehicleSprite.gameObject.activeSelf);
    }

    /// <summary>
    /// A fake store that is both controller and extension provider and offers only product_2.
    /// InitiatePurchase hands the purchase straight back to the listener and keeps its answer.
    /// </summary>
    class PaidStore : IStoreController, IExtensionProvider
    {
        readonly IStoreListener listener;
        public PurchaseProcessingResult result;

        public PaidStore(IStoreListener listener) { this.listener = listener; }

        public ProductCollection products { get; } = new ProductCollection(new[] { new Product(new ProductDefinition("product_2")) });

        public void InitiatePurchase(Product product) { result = listener.ProcessPurchase(new PurchaseEventArgs(product)); }

        public T GetExtension<T>() where T : IStoreExtension { return default(T); }
    }

    [Fact]
    public void StoreStartsAndAnswersPurchasesUnpaid()
    {
        bwStoreController store = bwStoreController.Instance;
        List<string> results = new List<string>();
        store.onPurchaseResult = (paid, product, value) => results.Add(paid + " " + product + " " + value);
        bool initialised = false;
        store.onInitialized = ok => initialised = ok;
        // Before initialisation the price is -1, and the price string and currency are both empty.
        Assert.Equal(-1, store.GetProductPrice(ProductIDs.product_1));
        Assert.Equal("", store.GetProductPriceString(ProductIDs.product_1) + store.GetProductCurrency(ProductIDs.product_1));
        // A purchase attempted before initialisation is still answered, unpaid, straight away.
        store.BuyProductID(ProductIDs.product_1);

        // One frame lets the store finish starting, after which product_1's price reads 0. A
        // purchase of product_3 is also answered unpaid, and both answers report test_purchase_1
        // with value 0.
        Engine.Frame(0.1f);
        Assert.True(initialised);
        Assert.Equal(0, store.GetProductPrice(ProductIDs.product_1));
        store.BuyProductID(ProductIDs.product_3);
        Assert.Equal(new[] { "False test_purchase_1 0", "False test_purchase_1 0" }, results);
        // Restoring only logs that it is not supported on the current LinuxPlayer platform.
        Assert.Contains("Not supported on this platform. Current = LinuxPlayer", Log(store.RestorePurchases));

        PaidStore paidStore = new PaidStore(store);
        // Passing the fake as both controller and extensions routes later purchases through
        // PaidStore.InitiatePurchase. That purchase completes synchronously with a paid result of
        // 24000.
        store.OnInitialized(paidStore, paidStore);
        store.BuyProductID(ProductIDs.product_2);
        Assert.Equal("True product_2 24000", results[2]);
        Assert.Equal(PurchaseProcessingResult.Complete, paidStore.result);
    }

    [Fact]
    public void HammerSpaceEncryptionRoundTrips()
    {
        // CryptString and EncryptString undo each other. The first gives the pinned token string,
        // the second turns it back, and a malformed token string yields ERROR.
        Assert.Equal("HammerSpaceHammerHammerHammerHammerHammerSpace", HammerSpaceEncryption.CryptString("A"));
        Assert.Equal("A", HammerSpaceEncryption.EncryptString("HammerSpaceHammerHammerHammerHammerHammerSpace"));
        Assert.Equal("ERROR", HammerSpaceEncryption.EncryptString("HammerXpace"));

        EncryptionTester tester = Make("Tester").AddComponent<EncryptionTester>();
        tester.testString = "Hi ÄÖ!";
        // The tester logs its steps on its first frame. Splitting on NewLine gives label and value
        // pairs, and only the first six lines are checked, so any trailing output is ignored. The
        // non-ASCII letters check that the round trip keeps them.
        string[] log = Log(() => Engine.Frame(0.1f)).Split(Environment.NewLine);
        Assert.Equal(new[] { "start", "Hi ÄÖ!", "crypted", HammerSpaceEncryption.CryptString("Hi ÄÖ!"), "encrypted", "Hi ÄÖ!" }, log[..6]);
    }
}
