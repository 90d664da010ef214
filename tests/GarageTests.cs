/*
 * Drives the garage in the settings panel through its buttons: the list of trucks and trailers,
 * the detail panel, buying after a confirmation, and swapping the truck being driven. Each test
 * opens the pause menu and the Garage tab on a saved game with FirstRun=1 appended, then checks
 * Prefs and the UI objects found by path. The last test checks the copy of a truck shown in the
 * menu.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : GameTest
{
    const string G = "UI/SettingsPanel/Garage/";
    const string List = G + "TruckList/ScrollView/Viewport/Content/";
    const string Trailers = G + "Trailers/ScrollView/Viewport/Content/";
    const string Detail = G + "TruckList/Detail/Panel/";

    void OpenGarage(params string[] save)
    {
        Start(save.Append("FirstRun=1").ToArray());
        Click("UI/Pause");
        Click("UI/SettingsPanel/Header/Garage");
    }

    [Fact]
    public void TheGarageListsEveryTruckAndTrailerTwoTrucksARow()
    {
        OpenGarage("Money=1000");
        Assert.Equal(new[] { "Renault", "Volvo", "Scania" }, Go(List.TrimEnd('/')).transform.Cast<Transform>().Select(t => t.name));
        Assert.NotNull(Go(List + "Renault/Header/Driving"));
        Assert.NotNull(Go(List + "Renault/Price/Owned"));
        Assert.Equal("$80,000", Text(List + "Volvo/Price/Value"));
        Assert.Equal("500 HP", Text(List + "Volvo/HP/Value"));
        // Scania's card carries a level 3 lock at the starting level, while Renault shows as owned
        // and driven.
        Assert.Equal("Lvl 3", Text(List + "Scania/Lvl/Text"));
        // Two cards make a row: the second card sits 470 to the right of the first, and the third
        // starts the next row 210 lower.
        Assert.Equal(new[] { new Vector2(50, -200), new Vector2(520, -200), new Vector2(50, -410) },
            new[] { "Renault", "Volvo", "Scania" }.Select(n => Get<RectTransform>(List + n).anchoredPosition));
        // With two rows the content is 460 high.
        Assert.Equal(460, Get<RectTransform>(List.TrimEnd('/')).sizeDelta.y);
        Assert.NotNull(Go(Trailers + "CurtainSide/Price/Owned"));
        Assert.Equal("$30,000", Text(Trailers + "Tanker/Price/Value"));
        Assert.Equal("Lvl 2", Text(Trailers + "Container/Lvl/Text"));

        // Only a new level rebuilds the list.
        Prefs.Level = 3;
        // The level is raised to 3 first; after the rebuild and one frame, Scania's card no longer
        // shows its lock.
        Get<TruckList>(G + "TruckList").SetList();
        EngineHost.Step(1 / 60f);
        Assert.Null(Go(List + "Scania/Lvl"));
    }

    [Fact]
    public void TheDetailShowsPriceOrOwnershipAndTheLevelLock()
    {
        OpenGarage("Money=1000");
        Click(List + "Volvo");
        Assert.Equal("$80,000", Text(Detail + "Price/Value"));
        Assert.Equal("Balance: $1,000", Text(Detail + "Header/Balance"));
        Assert.NotNull(Go(Detail + "BuyButton"));
        Assert.Null(Go(Detail + "DriveButton"));

        // Renault, the truck being driven, shows Owned with no balance, and its drive button is
        // there but cannot be pressed.
        Click(List + "Renault");
        Assert.NotNull(Go(Detail + "Price/Owned"));
        Assert.Null(Go(Detail + "Header/Balance"));
        Assert.False(Get<Button>(Detail + "DriveButton").interactable);

        Click(List + "Scania");
        Assert.Equal("Lvl 3", Text(Detail + "Lvl/Text"));
        // A truck that is still locked offers neither buying nor driving.
        Assert.Null(Go(Detail + "BuyButton"));
        Assert.Null(Go(Detail + "DriveButton"));
    }

    [Fact]
    public void BuyingATruckTakesTheMoneyAfterTheConfirmation()
    {
        OpenGarage("Money=200000");
        Click(List + "Volvo");
        Click(Detail + "BuyButton");
        Assert.Equal("Do you want to buy this truck for $80,000 ?", Text(G + "Buy/Sure/Text"));
        var yes = Get<Button>(G + "Buy/Sure/Yes");
        yes.onClick.Invoke();
        Assert.Equal(120000, Prefs.Money);
        Assert.Equal(80000, Prefs.MoneySpent);
        Assert.True(Prefs.GetTruckBought("Volvo"));
        Assert.Null(Go(G + "Buy"));
        Assert.NotNull(Go(List + "Volvo/Price/Owned"));
        Assert.NotNull(Go(Detail + "DriveButton"));
        Assert.Equal("$120,000", Text("UI/SettingsPanel/Navigation/Panel/Profile/Panel/Balance"));
        // Pressing Yes a second time takes nothing more: 200,000 − 80,000 = 120,000 stays.
        yes.onClick.Invoke();
        Assert.Equal(120000, Prefs.Money);

        Prefs.Money = 1000;
        Prefs.Level = 3;
        Click(List + "Scania");
        Click(Detail + "BuyButton");
        // With 1,000 against Scania's price, the buy button leads to NeedMoney instead of the
        // confirmation.
        Assert.NotNull(Go(G + "Buy/NeedMoney"));
        Assert.Null(Go(G + "Buy/Sure"));
    }

    [Fact]
    public void TheConfirmationChecksTheMoneyAgain()
    {
        OpenGarage("Money=100000");
        Click(List + "Volvo");
        Click(Detail + "BuyButton");
        // The money drops after the confirmation has opened, so Yes must check the balance again
        // rather than rely on the earlier check.
        Prefs.Money = 10;
        Click(G + "Buy/Sure/Yes");
        Assert.False(Prefs.GetTruckBought("Volvo"));
        Assert.NotNull(Go(G + "Buy/NeedMoney"));
    }

    [Fact]
    public void BuyingATrailerAndALockedTrailerThatCannotBeBought()
    {
        OpenGarage("Money=100000");
        // Container is locked at level 2, so clicking it opens no purchase.
        Click(Trailers + "Container");
        Assert.Null(Go(G + "Buy"));
        Click(Trailers + "Tanker");
        Assert.Equal("Do you want to buy this trailer for $30,000 ?", Text(G + "Buy/Sure/Text"));
        Click(G + "Buy/Sure/Yes");
        // 100,000 − 30,000 = 70,000, and the trailer is recorded with the same bought flag that
        // trucks use.
        Assert.Equal(70000, Prefs.Money);
        Assert.True(Prefs.GetTruckBought("Tanker"));
        Assert.NotNull(Go(Trailers + "Tanker/Price/Owned"));
        Click(Trailers + "Tanker");
        Assert.Null(Go(G + "Buy"));
    }

    [Fact]
    public void DrivingAnotherTruckSwapsItInPlaceAndRehitchesTheJobsTrailer()
    {
        OpenGarage(Job.With("BoughtVolvo=1", "LastPosition=5,0,70"));
        // The fuel gauge is set by hand so that the swap can be seen to save its fill to Prefs.
        Get<Image>("UI/DashBoard/Fuel/Radial").fillAmount = 0.3f;
        Click(List + "Volvo");
        Click(Detail + "DriveButton");
        EngineHost.Step(1 / 60f);
        Assert.Equal("Volvo", Truck.name);
        Assert.Null(Go("Truck/Renault"));
        // The Volvo stands at 5,0,70, the LastPosition the saved game gives.
        Near(new Vector3(5, 0, 70), Truck.transform.position);
        Assert.Equal(0.3f, Prefs.Fuel);
        Assert.Equal("Volvo", Prefs.CurrentTruck);
        Assert.NotNull(Go(List + "Volvo/Header/Driving"));
        Assert.Null(Go(List + "Renault/Header/Driving"));
        var controller = Truck.GetComponent<RCC_CarControllerV3>();
        // The job's trailer, its wheels, the traffic spawner and the camera all point to the new
        // truck.
        Assert.Equal(controller, GameObject.FindWithTag("Trailer").GetComponent<RCC_TruckTrailer>().carController);
        Assert.All(GameObject.FindWithTag("Trailer").GetComponentsInChildren<RCC_WheelCollider>(), w => Assert.Equal(controller, w.carController));
        Assert.Equal(Truck.transform, Go("Truck/Volvo/TrafficSpawner").transform.parent);
        Assert.Equal(Truck.transform, Camera.main.GetComponent<VehicleCameraController>().target);

        Prefs.IsTrailerContacted = true;
        Click(List + "Renault");
        Click(Detail + "DriveButton");
        // With the trailer now marked as hitched, switching trucks is refused with a warning and
        // Volvo stays the current truck.
        Assert.NotNull(Go(G + "Warn"));
        Assert.Equal("Volvo", Prefs.CurrentTruck);
    }

    [Fact]
    public void TheMenuPreviewIsAStrippedCopyOnTheUILayer()
    {
        Start("FirstRun=0");
        Go("UI").transform.Find("SettingsPanel/Garage/TruckList").GetComponent<TruckList>().SetNavTruck("Renault");
        EngineHost.Step(1 / 60f);
        var preview = Go("Assets/MenuNavigation/Tractor/Renault").transform;
        Assert.NotNull(Go("Assets/MenuNavigation/Tractor/Shadow"));
        // The copy is scaled by 7 and keeps its wheel models and chassis, while its physics parts,
        // interior, lights and shadow are stripped.
        Assert.Equal(new Vector3(7, 7, 7), preview.localScale);
        Assert.NotNull(preview.Find("Wheel Models(Clone)"));
        var chassis = preview.Find("Chassis(Clone)");
        Assert.Null(chassis.GetComponent<RCC_Chassis>());
        Assert.Null(chassis.Find("Head").GetComponent<Rigidbody>());
        Assert.Null(chassis.Find("Body").GetComponent<BoxCollider>());
        Assert.Null(chassis.Find("Head/Interior") ?? chassis.Find("Lights") ?? chassis.Find("Shadow"));
        // Every object of the copy, inactive ones included, sits on the UI layer.
        Assert.All(preview.GetComponentsInChildren<Transform>(true), t => Assert.Equal(LayerMask.NameToLayer("UI"), t.gameObject.layer));
    }
}
