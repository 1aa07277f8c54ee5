/*
 * Drives the buttons, hint markers and recruiting indicator drawn over one city. Start takes the
 * city from cityView and switches the canvas off when there is none, so Update, which assumes a
 * city, never runs without one. Each frame, Update shows or hides buttons based on ownership, the
 * game's next target and governor state. It also sets the hint markers and the attack button's
 * animator flags. The click handlers act only while the event system has a selected object; they
 * open the attack or governor window, activate the governor, or ask the transporter controller to
 * send this city's transporters.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CityCanvas : MonoBehaviour {

    public CityView cityView;
    public City City { get; private set; }

    public Window windowPrefab;
    public RectTransform attackContentPrefab;
    public Button cmdUpgrade;
    public Marker upgradeMarker;
    public Button cmdAttack;
    public Marker attackMarker;
    private Animator cmdAttackAnimator;

    public Image recruitingIndicator;
    public Image recruitingIndicatorCircle;
    public TextMeshProUGUI recruitingIndicatorCountLabel;

    public Button governorButton;
    public Marker governorMarker;
    public Button governorActionButton;
    public Marker governorActionMarker;

    public GovernorContent govenorContentPrefab;

    public Button transporterTriggerButton;

    // Use this for initialization
    private void Start() {
        this.City = cityView.City;
        cmdAttackAnimator = cmdAttack.GetComponent<Animator>();
        if (City == null) {
            gameObject.SetActiveUI(false);
        }
    }

    // Update is called once per frame
    private void Update() {
        Game game = this.City.Game;
        bool isTarget = game.GetNextTarget() == City;
        cmdUpgrade.gameObject.SetActiveUI(City.IsOwned);
        cmdAttack.gameObject.SetActiveUI(isTarget);
        // Needs an owned city past index 0. At index 1 it also needs money level above 1 and
        // either an existing governor, enough money for the governor price or a spare unassigned
        // governor.
        governorButton.gameObject.SetActiveUI(City.cityIndex > 0 && City.IsOwned
            && (City.Governor != null || City.cityIndex != 1 || game.GovernorPrice <= game.Money || game.UnassignedGovernorCount > 0)
            && (City.cityIndex != 1 || City.MoneyLevel > 1));
        governorActionButton.gameObject.SetActiveUI(City.cityIndex > 0 && City.IsOwned && City.Governor != null && City.Governor.IsActivateable);

        // Upgrade hint: a military upgrade at index 0 or a money upgrade at index 1, each only at
        // level 1 and only when the level 1 price is affordable.
        upgradeMarker.IsActive = (City.cityIndex == 0 && City.MilitaryLevel == 1 && game.Money >= City.GetMilitaryUpgradePrice(1))
            || (City.cityIndex == 1 && City.IsOwned && City.MoneyLevel == 1 && game.Money >= City.GetMoneyUpgradePrice(1));
        // Attack hint: index 1 while unowned and any military exists, or a later city that is the
        // next target, when military reaches MaxMilitaryToCapture and no cooldown runs.
        attackMarker.IsActive = (City.cityIndex == 1 && !City.IsOwned && game.Military > 0)
            || (City.cityIndex > 1 && City == game.GetNextTarget() && City.MaxMilitaryToCapture <= game.Military && !game.Siege.IsCoolingDown);
        governorMarker.IsActive = City.cityIndex == 1 && governorButton.gameObject.activeSelf && City.Governor == null && City.MoneyLevel > 1;
        governorActionMarker.IsActive = governorActionButton.gameObject.activeSelf  && City.cityIndex == 1 && City.Governor != null && City.Governor.ActivationCount == 0;

        // The flags are set only while the attack button is shown. attackRecommended needs a
        // chance of 50% or better.
        if (isTarget) {
            cmdAttackAnimator.SetBool("attackable", game.CanAttackCity(City));
            cmdAttackAnimator.SetBool("attackRecommended", City.GetVictoryProbability(game.Military) >= .5);
        }

        int count = City.RecruitingCount;
        recruitingIndicator.gameObject.SetActiveUI(count > 0);
        if (count > 0) {
            recruitingIndicatorCircle.fillAmount = City.RecruitingProgress;
            // The count label stays empty for a single recruit and shows the number from two
            // upward.
            recruitingIndicatorCountLabel.text = (count > 1) ? string.Format("{0}", count) : string.Empty;
        }
    }

    public void ActivateGovernor() {
        if (EventSystem.current.currentSelectedGameObject != null) {
            Governor gov = City.Governor;
            if (gov != null && !gov.IsActive && !gov.IsCoolingDown) {
                gov.Activate();
            }
        }
    }

    public void TriggerTransporter() {
        if (City.IsOwned && City.cityIndex > 0) {
            City.Game.transporterController.TriggerTransporter(City);
        }
    }

    public void ShowAttackWindow() {
        if (EventSystem.current.currentSelectedGameObject != null) {
            Window window = Instantiate(windowPrefab);
            RectTransform content = Instantiate(attackContentPrefab);
            AttackContent attackContent = content.GetComponent<AttackContent>();
            attackContent.SetCity(City);
            window.Show(attackContent.GetTitle(), content.GetComponent<RectTransform>());
        }
    }
    
    public void ShowGovenorWindow() {
        if (EventSystem.current.currentSelectedGameObject != null) {
            govenorContentPrefab.Show(City);
        }
    }
}
