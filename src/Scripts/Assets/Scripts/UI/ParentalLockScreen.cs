/*
 * Parental gate before the candy shop: each time the screen is enabled it shows one random
 * arithmetic question with its answer options. A correct pick moves on to the agreement screen, a
 * wrong one returns to the shop, and both are reported to analytics.
 */
using TMPro;
using UnityEngine;

public class ParentalLockScreen : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI questionLabel;
    [SerializeField]
    private TextMeshProUGUI[] answerLabels;

    private string[] questions = { "5 + 5 = ?", "5 + 10 = ?", "3 + 3 = ?" };

    private int currentQuestion;
    /// <summary>
    /// Each row holds the options for the question at the same index; questionsCorrectAnswers gives
    /// the column of the right option per row, e.g. row 1 uses column 2, "15".
    /// </summary>
    private string[,] questionAnswers =
    {
        { "10", "14", "8", "5" },
        { "12", "20", "15", "1" },
        { "4", "1", "10", "6" },
    };
    private int[] questionsCorrectAnswers = { 0, 2, 3 };

    private UIManager uiManager;

    void Start()
    {
        uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
    }

    void Update()
    {

    }

    void OnEnable()
    {
        // The integer overload of Random.Range excludes the upper bound, so this picks 0, 1 or 2.
        currentQuestion = Random.Range(0, questions.Length);
        questionLabel.text = questions[currentQuestion];
        int j = 0;
        for (int i = 0; i < answerLabels.Length; i++)
        {
            // j always equals i, so label i shows column i; more than four labels would exceed the
            // row.
            answerLabels[i].text = questionAnswers[currentQuestion,j];
            j++;
        }
    }

    public void OnOptionPressed(int i)
    {
        // i is the pressed button's index, compared against the correct column for the current
        // question.
        if (i == questionsCorrectAnswers[currentQuestion])
        {
            Debug.Log("correct");
            AppManager.instance.GetAnalyticsManager().ReportShopQuestionCorrect(currentQuestion.ToString());
            uiManager.SwitchAdditionalScreen("ParentalAgreementScreen");
        }
        else
        {
            Debug.Log("incorrect");
            AppManager.instance.GetAnalyticsManager().ReportShopQuestionIncorrect(currentQuestion.ToString());
            CloseScreen();
        }
    }

    public void CloseScreen()
    {
        uiManager.SwitchAdditionalScreen("CandyShopScreen");
    }
}
