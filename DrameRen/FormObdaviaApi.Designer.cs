namespace DrameRen
{
    partial class FormObdaviaApi
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonCalculate = new System.Windows.Forms.Button();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.dataGridViewOrders = new System.Windows.Forms.DataGridView();
            this.dataGridViewCars = new System.Windows.Forms.DataGridView();
            this.groupBoxMoveOrder = new System.Windows.Forms.GroupBox();
            this.buttonMoveOrder = new System.Windows.Forms.Button();
            this.comboBoxCar = new System.Windows.Forms.ComboBox();
            this.labelCar = new System.Windows.Forms.Label();
            this.comboBoxOrder = new System.Windows.Forms.ComboBox();
            this.labelOrder = new System.Windows.Forms.Label();
            this.groupBoxRoute = new System.Windows.Forms.GroupBox();
            this.listBoxRoutePoints = new System.Windows.Forms.ListBox();
            this.buttonMoveUp = new System.Windows.Forms.Button();
            this.comboBoxRouteCar = new System.Windows.Forms.ComboBox();
            this.elementHostMap = new System.Windows.Forms.Integration.ElementHost();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOrders)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCars)).BeginInit();
            this.groupBoxMoveOrder.SuspendLayout();
            this.groupBoxRoute.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = true;
            this.panelTop.Controls.Add(this.buttonOpen);
            this.panelTop.Controls.Add(this.buttonCalculate);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.TabIndex = 0;
            // 
            // buttonOpen
            // 
            this.buttonOpen.AutoSize = true;
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.TabIndex = 0;
            this.buttonOpen.Text = "Открыть данные...";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // buttonCalculate
            // 
            this.buttonCalculate.AutoSize = true;
            this.buttonCalculate.Name = "buttonCalculate";
            this.buttonCalculate.TabIndex = 1;
            this.buttonCalculate.Text = "Рассчитать";
            this.buttonCalculate.UseVisualStyleBackColor = true;
            this.buttonCalculate.Click += new System.EventHandler(this.buttonCalculate_Click);
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.dataGridViewOrders);
            this.splitContainerMain.Panel1.Controls.Add(this.dataGridViewCars);
            this.splitContainerMain.Panel1.Controls.Add(this.groupBoxMoveOrder);
            this.splitContainerMain.Panel1.Controls.Add(this.groupBoxRoute);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.elementHostMap);
            this.splitContainerMain.Size = new System.Drawing.Size(1184, 729);
            this.splitContainerMain.SplitterDistance = 440;
            this.splitContainerMain.TabIndex = 1;
            // 
            // dataGridViewOrders
            // 
            this.dataGridViewOrders.AllowUserToAddRows = false;
            this.dataGridViewOrders.AllowUserToDeleteRows = false;
            this.dataGridViewOrders.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewOrders.Name = "dataGridViewOrders";
            this.dataGridViewOrders.ReadOnly = true;
            this.dataGridViewOrders.RowHeadersVisible = false;
            this.dataGridViewOrders.TabIndex = 1;
            // 
            // dataGridViewCars
            // 
            this.dataGridViewCars.AllowUserToAddRows = false;
            this.dataGridViewCars.AllowUserToDeleteRows = false;
            this.dataGridViewCars.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewCars.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridViewCars.Name = "dataGridViewCars";
            this.dataGridViewCars.ReadOnly = true;
            this.dataGridViewCars.RowHeadersVisible = false;
            this.dataGridViewCars.Size = new System.Drawing.Size(440, 130);
            this.dataGridViewCars.TabIndex = 0;
            // 
            // groupBoxMoveOrder
            // 
            this.groupBoxMoveOrder.Controls.Add(this.buttonMoveOrder);
            this.groupBoxMoveOrder.Controls.Add(this.comboBoxCar);
            this.groupBoxMoveOrder.Controls.Add(this.labelCar);
            this.groupBoxMoveOrder.Controls.Add(this.comboBoxOrder);
            this.groupBoxMoveOrder.Controls.Add(this.labelOrder);
            this.groupBoxMoveOrder.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBoxMoveOrder.Name = "groupBoxMoveOrder";
            this.groupBoxMoveOrder.Size = new System.Drawing.Size(440, 80);
            this.groupBoxMoveOrder.TabIndex = 2;
            this.groupBoxMoveOrder.TabStop = false;
            this.groupBoxMoveOrder.Text = "Перенос заказа на машину";
            // 
            // labelOrder
            // 
            this.labelOrder.AutoSize = true;
            this.labelOrder.Location = new System.Drawing.Point(6, 22);
            this.labelOrder.Name = "labelOrder";
            this.labelOrder.Text = "Заказ:";
            // 
            // comboBoxOrder
            // 
            this.comboBoxOrder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOrder.Location = new System.Drawing.Point(70, 19);
            this.comboBoxOrder.Name = "comboBoxOrder";
            this.comboBoxOrder.Size = new System.Drawing.Size(220, 21);
            this.comboBoxOrder.TabIndex = 0;
            // 
            // labelCar
            // 
            this.labelCar.AutoSize = true;
            this.labelCar.Location = new System.Drawing.Point(6, 50);
            this.labelCar.Name = "labelCar";
            this.labelCar.Text = "Машина:";
            // 
            // comboBoxCar
            // 
            this.comboBoxCar.DisplayMember = "Value";
            this.comboBoxCar.ValueMember = "Key";
            this.comboBoxCar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCar.Location = new System.Drawing.Point(70, 47);
            this.comboBoxCar.Name = "comboBoxCar";
            this.comboBoxCar.Size = new System.Drawing.Size(220, 21);
            this.comboBoxCar.TabIndex = 1;
            // 
            // buttonMoveOrder
            // 
            this.buttonMoveOrder.Location = new System.Drawing.Point(300, 45);
            this.buttonMoveOrder.Name = "buttonMoveOrder";
            this.buttonMoveOrder.Size = new System.Drawing.Size(120, 24);
            this.buttonMoveOrder.TabIndex = 2;
            this.buttonMoveOrder.Text = "Перенести";
            this.buttonMoveOrder.UseVisualStyleBackColor = true;
            this.buttonMoveOrder.Click += new System.EventHandler(this.buttonMoveOrder_Click);
            // 
            // groupBoxRoute
            // 
            this.groupBoxRoute.Controls.Add(this.listBoxRoutePoints);
            this.groupBoxRoute.Controls.Add(this.buttonMoveUp);
            this.groupBoxRoute.Controls.Add(this.comboBoxRouteCar);
            this.groupBoxRoute.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBoxRoute.Name = "groupBoxRoute";
            this.groupBoxRoute.Size = new System.Drawing.Size(440, 240);
            this.groupBoxRoute.TabIndex = 3;
            this.groupBoxRoute.TabStop = false;
            this.groupBoxRoute.Text = "Порядок точек маршрута машины";
            // 
            // comboBoxRouteCar
            // 
            this.comboBoxRouteCar.DisplayMember = "Value";
            this.comboBoxRouteCar.ValueMember = "Key";
            this.comboBoxRouteCar.Dock = System.Windows.Forms.DockStyle.Top;
            this.comboBoxRouteCar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRouteCar.Name = "comboBoxRouteCar";
            this.comboBoxRouteCar.TabIndex = 0;
            this.comboBoxRouteCar.SelectedIndexChanged += new System.EventHandler(this.comboBoxRouteCar_SelectedIndexChanged);
            // 
            // listBoxRoutePoints
            // 
            this.listBoxRoutePoints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxRoutePoints.IntegralHeight = false;
            this.listBoxRoutePoints.Name = "listBoxRoutePoints";
            this.listBoxRoutePoints.TabIndex = 1;
            // 
            // buttonMoveUp
            // 
            this.buttonMoveUp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonMoveUp.Name = "buttonMoveUp";
            this.buttonMoveUp.Size = new System.Drawing.Size(434, 24);
            this.buttonMoveUp.TabIndex = 2;
            this.buttonMoveUp.Text = "Переместить точку раньше";
            this.buttonMoveUp.UseVisualStyleBackColor = true;
            this.buttonMoveUp.Click += new System.EventHandler(this.buttonMoveUp_Click);
            // 
            // elementHostMap
            // 
            this.elementHostMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHostMap.Name = "elementHostMap";
            this.elementHostMap.TabIndex = 0;
            this.elementHostMap.Child = null;
            // 
            // FormObdaviaApi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 761);
            this.Controls.Add(this.splitContainerMain);
            this.Controls.Add(this.panelTop);
            this.Name = "FormObdaviaApi";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Obdavia: доставка";
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
            this.splitContainerMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOrders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCars)).EndInit();
            this.groupBoxMoveOrder.ResumeLayout(false);
            this.groupBoxMoveOrder.PerformLayout();
            this.groupBoxRoute.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel panelTop;
        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.Button buttonCalculate;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private System.Windows.Forms.DataGridView dataGridViewCars;
        private System.Windows.Forms.DataGridView dataGridViewOrders;
        private System.Windows.Forms.GroupBox groupBoxMoveOrder;
        private System.Windows.Forms.Label labelOrder;
        private System.Windows.Forms.ComboBox comboBoxOrder;
        private System.Windows.Forms.Label labelCar;
        private System.Windows.Forms.ComboBox comboBoxCar;
        private System.Windows.Forms.Button buttonMoveOrder;
        private System.Windows.Forms.GroupBox groupBoxRoute;
        private System.Windows.Forms.ComboBox comboBoxRouteCar;
        private System.Windows.Forms.ListBox listBoxRoutePoints;
        private System.Windows.Forms.Button buttonMoveUp;
        private System.Windows.Forms.Integration.ElementHost elementHostMap;
    }
}
