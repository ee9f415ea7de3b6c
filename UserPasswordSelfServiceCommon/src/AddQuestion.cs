/*
 * A small fixed-size modal dialog that asks for a new security question. GetQuestion creates the
 * form, blocks in ShowDialog until the window closes, then returns the stored text. The OK handler
 * saves the text box contents and Cancel saves an empty string, each before closing, so the value
 * is set when ShowDialog returns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace UserPasswordSelfServiceCommon
{
    public class AddQuestion : Form
    {
        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AddQuestion()
        {
            InitializeComponent();
        } 

        #endregion

        #region Methods

        /// <summary>
        /// Shows the dialog and returns the question entered by the user
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetQuestion()
        {
            using (AddQuestion addQuestion = new AddQuestion())
            {
                // ShowDialog blocks until Close runs, and the form object can still be read
                // afterwards. Closing from the title bar runs neither handler, so question is then
                // null.
                addQuestion.ShowDialog();
                return addQuestion.question;
            }
        }

        #region Event Handler 

        /// <summary>
        /// This event stores the new question and closes the dialog   
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btOK_Click(object sender, EventArgs e)
        {
            // Stored as typed, with no trimming; an empty box gives an empty question, just as
            // Cancel does.
            this.question = textBox1.Text;
            this.Close();
        }

        /// <summary>
        /// This event closes the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btCancel_Click(object sender, EventArgs e)
        {
            question = String.Empty;
            this.Close();
        } 
        #endregion

        #region Dispose and Initialize Components

        /// <summary>
        /// Dispose the control objects at the end of execution
        /// </summary>
        /// <param name="disposing"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        this.label1 = new System.Windows.Forms.Label();
        this.textBox1 = new System.Windows.Forms.TextBox();
        this.btOK = new System.Windows.Forms.Button();
        this.btCancel = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(2, 13);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(52, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "Question";
        // 
        // textBox1
        // 
        this.textBox1.Location = new System.Drawing.Point(6, 29);
        this.textBox1.Name = "textBox1";
        this.textBox1.Size = new System.Drawing.Size(253, 20);
        this.textBox1.TabIndex = 1;
        // 
        // btOK
        // 
        this.btOK.Location = new System.Drawing.Point(103, 55);
        this.btOK.Name = "btOK";
        this.btOK.Size = new System.Drawing.Size(75, 23);
        this.btOK.TabIndex = 2;
        this.btOK.Text = "OK";
        this.btOK.UseVisualStyleBackColor = true;
        this.btOK.Click += new System.EventHandler(this.btOK_Click);
        // 
        // btCancel
        // 
        this.btCancel.Location = new System.Drawing.Point(184, 55);
        this.btCancel.Name = "btCancel";
        this.btCancel.Size = new System.Drawing.Size(75, 23);
        this.btCancel.TabIndex = 3;
        this.btCancel.Text = "Cancel";
        this.btCancel.UseVisualStyleBackColor = true;
        this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
        // 
        // AddQuestion
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(268, 90);
        this.Controls.Add(this.btCancel);
        this.Controls.Add(this.btOK);
        this.Controls.Add(this.textBox1);
        this.Controls.Add(this.label1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.Name = "AddQuestion";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Enter a new Question";
        this.ResumeLayout(false);
        this.PerformLayout();

        } 

        #region Controls
        private Label label1;
        private TextBox textBox1;
        private Button btOK;
        private Button btCancel;
        private IContainer components;
        /// <summary>
        /// Stays null until one of the button handlers assigns it.
        /// </summary>
        private string question; 
        #endregion
        #endregion
    }
}
