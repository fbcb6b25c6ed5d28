/*
 * Plays the map case report screen and the older MapCaseEars screen through their buttons. Reports
 * builds the question data and Scene wires a MapCase with dropdown and answer prefabs. The helpers
 * then open an era and a question, press answer variants and send the report. Each test checks
 * which variants appear, which stay selected across question switches, which turn red on a wrong
 * send, and that a right send closes the window and disables the map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CollectionTests;

/// <summary>The report in the map case (and the older MapCaseEars screen).</summary>
public class ReportTests : EngineTest
{
    /// <summary>
    /// Scene fills these; window's active state shows whether the report is still open, and
    /// erasList and questionsList are the containers the map builds dropdown entries into.
    /// </summary>
    MapCase map;
    GameObject window, erasList, questionsList;
    /// <summary>
    /// Reports rebuilds these on every call, so each test starts with empty SelectedAnswers lists.
    /// </summary>
    Report proterozoic, paleozoic;
    SpecialQuestion special;
    CommonQuestion common;

    /// <summary>
    /// Each name becomes a new Answer, so two calls with the same name give separate objects; the
    /// tests match variants against these lists with Contains.
    /// </summary>
    static List<Answer> Answers(params string[] names)
    {
        return names.Select(n => new Answer { Name = n }).ToList();
    }

    /// <summary>
    /// The special question's wrong answers and RightAnswer are separate lists, and the screen
    /// shows all four; paleozoic has no questions and only lends its two answers to the proterozoic
    /// common question.
    /// </summary>
    void Reports()
    {
        special = new SpecialQuestion { QuestionString = "Что мешало связи?", SelectedAnswers = new List<ChooseAnswer>(),
            Answers = Answers("ветер", "дождь"), RightAnswer = Answers("магнитный фон", "помехи") };
        common = new CommonQuestion { QuestionString = "Что было в эту эру?", SelectedAnswers = new List<ChooseAnswer>() };
        proterozoic = new Report { Name = "Протерозойская", Answers = Answers("строматолиты", "цианобактерии", "губки"),
            SpecialQuestions = new List<SpecialQuestion> { special }, CommonQuestions = new List<CommonQuestion> { common } };
        paleozoic = new Report { Name = "Палеозойская", Answers = Answers("трилобиты", "папоротники"),
            SpecialQuestions = new List<SpecialQuestion>(), CommonQuestions = new List<CommonQuestion>() };
    }

    /// <summary>A dropdown entry prefab: a button with a name text; click(component) is its onClick.</summary>
    static T Entry<T>(string name, System.Func<T, UnityEngine.Events.UnityAction> click) where T : Component
    {
        var c = UI<T>(name);
        EngineHost.MakeAsset(c.gameObject);
        // click(c) binds the listener to this component, e.g. a => a.Choose makes the prefab's own
        // Choose its onClick.
        c.gameObject.AddComponent<Button>().onClick.AddListener(click(c));
        return c;
    }

    /// <summary>
    /// Red reads the root Image's colour, so the answer prefab needs one besides its Radio image
    /// and the Text child that holds its label.
    /// </summary>
    static GameObject AnswerPrefab()
    {
        var answer = Entry<ChooseAnswer>("Answer", a => a.Choose);
        answer.gameObject.AddComponent<Image>();
        answer.RadioImage = UI<Image>("Radio", answer.gameObject);
        UI<Text>("Text", answer.gameObject);
        return answer.gameObject;
    }

    /// <summary>
    /// Server() runs first and Eras is set last, after every prefab, then one Step lets the map
    /// build the era entries the first test reads straight away.
    /// </summary>
    void Scene()
    {
        Server();
        Reports();
        map = UI<MapCase>("MapCase");
        window = UI<Image>("Window", map.gameObject).gameObject;
        erasList = UI<Image>("Eras", window).gameObject;
        questionsList = UI<Image>("Questions", window).gameObject;
        map.DropDownMenu = (RectTransform)erasList.transform;
        // The question dropdown and its area share one transform, so question entries land in
        // questionsList, which Open shows and searches.
        map.DropDownQuestion = map.QuestionAreaDropDown = (RectTransform)questionsList.transform;
        map.AnswersArea = UI<RectTransform>("Answers", window);
        map.QuestionText = UI<Text>("Question", window);
        map.ChosingEraText = UI<Text>("Era", window);
        map.QuestionCheckmark = UI<Toggle>("Checkmark", window);
        map.ReportButton = UI<Button>("Report", window);
        // CreateReport is wired to the button so that Press(map.ReportButton) sends the report.
        map.ReportButton.onClick.AddListener(map.CreateReport);
        map.MapHighlight = Make("Highlight");
        map.MapCaseActivator = map.gameObject.AddComponent<CanvasGroup>();
        map.SetEnableMap(true);

        var era = Entry<DropDownEras>("Era", e => e.Click);
        era.Name = UI<Text>("Name", era.gameObject);
        map.DropDownErasPrefab = era.gameObject;
        var question = Entry<DropDownQuestion>("Question", q => q.Click);
        question.Name = UI<Text>("Name", question.gameObject);
        question.Checkmark = UI<Toggle>("Checkmark", question.gameObject);
        question.QuestionCashed = new List<Answer>();
        question.QuestionCashedBool = new List<bool>();
        map.DropDownQuestionPrefab = question.gameObject;
        map.AnswerVariantPrefab = AnswerPrefab();
        map.Eras = new List<Report> { proterozoic, paleozoic };
        EngineHost.Step();
    }

    static void Press(Component c) { Click(c.gameObject); }

    /// <summary>
    /// Finds the first Text with exactly this label and returns its parent, the entry that owns the
    /// Button; First throws if no active entry has it.
    /// </summary>
    static Component Named(GameObject list, string text)
    {
        return list.GetComponentsInChildren<Text>().First(t => t.text == text).transform.parent;
    }

    /// <summary>The player opens the questions dropdown (the screen's list button) and picks one.</summary>
    void Open(Question q)
    {
        // GetComponentsInChildren skips inactive objects, so the list is shown before Named
        // searches it.
        questionsList.SetActive(true);
        Press(Named(questionsList, q.QuestionString));
        EngineHost.Step();
    }

    ChooseAnswer[] Variants()
    {
        return map.AnswersArea.GetComponentsInChildren<ChooseAnswer>();
    }

    void Choose(string answer)
    {
        Press(Variants().First(v => v.CurrentAnswer.Name == answer));
    }

    /// <summary>
    /// Sorted so comparisons ignore the order in which variants are laid out or picked.
    /// </summary>
    static string[] Names(IEnumerable<ChooseAnswer> variants)
    {
        return variants.Select(v => v.CurrentAnswer.Name).OrderBy(n => n).ToArray();
    }

    /// <summary>
    /// Exact colour equality, so only a variant set to pure red counts.
    /// </summary>
    static bool Red(ChooseAnswer a) { return a.GetComponent<Image>().color == Color.red; }

    void OpenEra()
    {
        Press(Named(erasList, "Протерозойская"));
        EngineHost.Step();
    }

    [Fact]
    public void An_era_report_is_filled_checked_and_sent()
    {
        Scene();
        Assert.Equal(new[] { "Протерозойская", "Палеозойская" }, erasList.GetComponentsInChildren<DropDownEras>().Select(e => e.Name.text));

        OpenEra();
        Assert.False(erasList.activeSelf);
        Assert.Equal("Протерозойская", map.ChosingEraText.text);
        Assert.Equal("Выберите вопрос", map.QuestionText.text);
        Assert.Equal(new[] { special.QuestionString, common.QuestionString }, questionsList.GetComponentsInChildren<DropDownQuestion>().Select(q => q.Name.text));

        Open(special);
        Assert.Equal(special.QuestionString, map.QuestionText.text);
        Assert.Equal(new[] { "ветер", "дождь", "магнитный фон", "помехи" }, Names(Variants()));
        // The query is lazy: Assert.Contains runs it, calling Create once per element until a last
        // variant other than ветер turns up, at most 12 times, and the picks below act on the
        // variants of the last Create.
        var lasts = Enumerable.Range(0, 12).Select(n => { special.Create(); return Variants().Last().CurrentAnswer.Name; });
        Assert.Contains(lasts, name => name != "ветер"); // the first answer is not always put last
        // Three picks, but the expected selection keeps only the first two, so a third pick while
        // two are held is not added.
        Choose("дождь");
        Choose("помехи");
        Choose("магнитный фон");
        Assert.Equal(new[] { "дождь", "помехи" }, Names(special.SelectedAnswers));
        Assert.True(map.ReportButton.interactable);

        // Check should mark only the selected wrong answer: дождь is not in RightAnswer, помехи
        // is.
        map.Check();
        Assert.Equal(new[] { "дождь" }, Names(Variants().Where(Red)));
        // A second later the mark is still expected, and a send with the wrong pair leaves it and
        // keeps the window open.
        EngineHost.Run(1f);
        Press(map.ReportButton);
        Assert.Equal(new[] { "дождь" }, Names(Variants().Where(Red)));
        Assert.True(window.activeSelf);

        // Dropping дождь leaves one selection, which disables the button; picking магнитный фон
        // then makes two right answers.
        Choose("дождь");
        Assert.False(map.ReportButton.interactable);
        Choose("магнитный фон");
        Press(map.ReportButton);
        EngineHost.Step();
        // Each record is the era name, a bar, then the selected names joined in pick order; both
        // the wrong and the right send are expected, and after the right one the map is off and
        // all variants and question entries are gone.
        Assert.Equal(new[] { "Протерозойская|дождьпомехи", "Протерозойская|помехимагнитный фон" }, Acts("Report"));
        Assert.False(window.activeSelf);
        Assert.False(map.IsEnabled());
        Assert.Empty(Variants());
        Assert.Empty(questionsList.GetComponentsInChildren<DropDownQuestion>(true));
    }

    [Fact]
    public void Common_answers_are_two_of_the_report_and_two_of_others_and_come_back_as_left()
    {
        Scene();
        OpenEra();
        Open(common);
        var first = Names(Variants());
        // Four variants: two of the report's three answers and both of paleozoic's.
        Assert.Equal(2, Variants().Count(v => proterozoic.Answers.Contains(v.CurrentAnswer)));
        Assert.Equal(2, Variants().Count(v => paleozoic.Answers.Contains(v.CurrentAnswer)));
        var mine = Variants().First(v => proterozoic.Answers.Contains(v.CurrentAnswer)).CurrentAnswer.Name;
        Choose(mine);

        // Switching questions rebuilds the variants with nothing selected.
        Open(special);
        Assert.Equal(new[] { "ветер", "дождь", "магнитный фон", "помехи" }, Names(Variants()));
        Assert.Empty(Variants().Where(v => v.Choosen));

        // Back on the common question, the same four names and the earlier pick return, and the
        // pick is still in its SelectedAnswers.
        Open(common);
        Assert.Equal(first, Names(Variants()));
        Assert.Equal(new[] { mine }, Names(Variants().Where(v => v.Choosen)));
        Assert.Equal(new[] { mine }, Names(common.SelectedAnswers));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(true, true)]
    [InlineData(false, false)]
    [InlineData(false, true)]
    public void A_report_closes_when_right_and_flashes_only_the_wrong_answers(bool isSpecial, bool right)
    {
        Scene();
        OpenEra();
        // The right set is RightAnswer for special and the report's own answers for common; either
        // way two of them are on screen, so ok[1] exists.
        Open(isSpecial ? (Question)special : common);
        var good = isSpecial ? special.RightAnswer : proterozoic.Answers;
        var ok = Variants().Where(v => good.Contains(v.CurrentAnswer)).ToArray();
        var bad = Variants().Except(ok).ToArray();
        Press(ok[0]);
        Press(right ? ok[1] : bad[0]);
        Press(map.ReportButton);

        // A right pair closes the window and disables the map; a wrong one leaves both and marks
        // only the wrong pick red, not ok[0].
        Assert.Equal(!right, window.activeSelf);
        Assert.Equal(!right, map.IsEnabled());
        if (!right) Assert.Equal(new[] { bad[0] }, Variants().Where(Red));
    }

    [Fact]
    public void The_older_map_case_ears_screen_takes_answers_and_a_report()
    {
        // The older screen keeps one SelectedAnswers list on itself and builds DropDownElement
        // entries from Reports; its wiring mirrors Scene without a question list.
        Server();
        Reports();
        var ears = UI<MapCaseEars>("MapCaseEars");
        var panel = UI<Image>("Window", ears.gameObject).gameObject;
        ears.DropDownMenu = UI<RectTransform>("Eras", panel);
        ears.AnswersArea = UI<RectTransform>("Answers", panel);
        ears.ChosingEraText = UI<Text>("Era", panel);
        ears.ReportButton = UI<Button>("Report", panel);
        ears.ReportButton.onClick.AddListener(ears.CreateReport);
        ears.MapHighlight = Make("Highlight");
        ears.MapCaseActivator = ears.gameObject.AddComponent<CanvasGroup>();
        ears.SelectedAnswers = new List<ChooseAnswer>();
        ears.SetEnableMap(true);
        var element = Entry<DropDownElement>("Era", e => e.Click);
        element.Name = UI<Text>("Name", element.gameObject);
        ears.DropDownElementPrefab = element.gameObject;
        ears.AnswerVariantPrefab = AnswerPrefab();
        ears.Reports = new List<Report> { proterozoic, paleozoic };
        EngineHost.Step();

        // Pressing the era entry fills AnswersArea with variants, two of them from proterozoic.
        Press(Named(ears.DropDownMenu.gameObject, "Протерозойская"));
        EngineHost.Step();
        var variants = ears.AnswersArea.GetComponentsInChildren<ChooseAnswer>();
        Assert.Equal("Протерозойская", ears.ChosingEraText.text);
        Assert.Equal(2, variants.Count(v => proterozoic.Answers.Contains(v.CurrentAnswer)));
        var ok = variants.Where(v => proterozoic.Answers.Contains(v.CurrentAnswer)).ToArray();
        var bad = variants.Except(ok).ToArray();

        Press(ok[0]);
        Press(bad[0]);
        Assert.True(ears.ReportButton.interactable);
        Press(ears.ReportButton);
        Assert.True(Red(bad[0]) && !Red(ok[0]));
        Assert.True(panel.activeSelf);

        // Unpicking the wrong variant and picking the other right one lets the next send close the
        // panel.
        Press(bad[0]);
        Press(ok[1]);
        Press(ears.ReportButton);
        Assert.False(panel.activeSelf);
        Assert.False(ears.IsEnabled());
    }
}
