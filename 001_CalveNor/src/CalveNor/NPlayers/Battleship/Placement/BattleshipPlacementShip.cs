using CalveNor.NPlayers.Battleship;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using DG.Tweening;

namespace CalveNor.NPlayers.Battleship.Placement
{
    public partial class BattleshipPlacementShip : MonoBehaviour
    {        
        #region Serialized Variables
        [SerializeField] private BattleshipShip _referenceShip;
        [SerializeField] private Touchable _touchable;
        [SerializeField] private BoxCollider2D _collider;
        [SerializeField] private Rigidbody2D _rigidbody2D;
        [SerializeField] private Transizione _transition;
        [SerializeField] private float _standbySize;
        [SerializeField] private float _distanceToDrag;

        [Header("Scale Animation")]
        [SerializeField] private float _scaleAnimationTime;
        [SerializeField] private AnimationCurve _scaleAnimationCurve;
        #endregion

        #region Private Variables
        private ControllerBattleship _controller;
        private SpriteRenderer _renderer;
        private Transform _graphicsContainer;

        private bool _isDragging;
        
        private int _startRotation;

        private BattleshipShip _placedShip;

        // === Color ==============================================================================
        private Color _neutralColor;
        private Color _overlappingColor;
        // ========================================================================================

        // === Animations =========================================================================
        private Transizione _graphicTransition;
        private Rotazione _rotationAnimation;
        // ========================================================================================
        
        private BattleshipShipEditElements _editElements;
        private SortingGroup _sortingGroup;

        // === Positioning ========================================================================
        private int _cellOffset;
        // ========================================================================================
        
        private Tocco _currentTouch;

        // === States =============================================================================
        private bool _isInsideBoard;
        // ========================================================================================
        
        // === Animations =========================================================================
        private DG.Tweening.Tween _positionTween;
        private int _baseSortingOrder;
        // ========================================================================================

        // The pose validated last, and where this piece lies on the board in cells.
        private Vector3 _lastPosition;
        private int _lastRotation;
        public BattleshipCoordinate coordinate;
        public BattleshipCoordinate boardSize;
        public List<BattleshipCell> tiles = new List<BattleshipCell>();

        public struct BattleshipCoordinate
        {
            public int X, Y;
        }

        #endregion
        
        #region Accessors
        public int Rotation { get; private set; }

        public bool IsPlaced => _placedShip != null;

        public bool IsDragging => _isDragging;

        public BattleshipShip ReferenceShip => _referenceShip;

        public Vector3 PositionWithOffset => transform.position + PositionOffset;
        
        public bool EvenSize => _referenceShip.EvenSize;
        #endregion

        #region Properties

        public float StandbySize => _standbySize;

        /// <summary>
        /// Gets the edit elements for the ship.
        /// </summary>
        public BattleshipShipEditElements EditElements => _editElements;

        /// <summary>
        /// Gets the position of the ship.
        /// </summary>
        public Vector2 Position => transform.position;

        /// <summary>
        /// Gets the rotated size of the ship.
        /// </summary>
        public Vector2 RotatedSize => _referenceShip.GetSizeWithRotation(Rotation);

        /// <summary>
        /// Gets a value indicating whether the ship is inside the board.
        /// </summary>
        public bool IsInsideBoard => _isInsideBoard;
        
        /// <summary>
        /// Gets the position offset.
        /// </summary>
        public Vector3 PositionOffset => GetOffsetWithRotation(Rotation);

        /// <summary>
        /// Gets the last cell position offset.
        /// </summary>
        public Vector3 LastCellPositionOffset => GetOffsetWithRotation(_lastRotation);

        public Vector3 Direction
        {
            get
            {
                if (IsVertical(Rotation))
                    return transform.up;
                else
                    return transform.right;
            }
        }
        #endregion


        #region Initialization

        public void Init(ControllerBattleship controller, Color color, int startRotation=0)
        {
            _neutralColor = color;
            _overlappingColor = new Color(1f, 0.01f, 0.3f);

            _renderer = GetComponentInChildren<SpriteRenderer>();
            _editElements = GetComponentInChildren<BattleshipShipEditElements>(true);

            _graphicsContainer = _renderer.transform;

            _touchable.onPress.AddListener(OnPress);
            _touchable.onKeep.AddListener(OnKeep);
            _touchable.onRelease.AddListener(OnRelease);
            _controller = controller;

            _sortingGroup = GetComponentInChildren<SortingGroup>(true);
            _baseSortingOrder = _sortingGroup.sortingOrder;

            _startRotation = startRotation;
            // Rotation is zeroed and the last pose is captured before the start rotation is
            // applied, so LastCellPositionOffset is first computed for rotation 0.
            Rotation = 0;
            
            // === Bind ==========================
            _referenceShip.onMove += OnReferenceShipMoved;

            _lastPosition = transform.position;
            _lastRotation = Rotation;
            
            // Rotate also snaps to a cell and runs validation, so the controller and the sorting
            // group must already be assigned above this call.
            Rotate(startRotation);

            transform.localScale = Vector3.one * _standbySize;
            // This sets the root's rotation, while Rotate turns only the graphics container, so
            // the two rotations are independent.
            transform.rotation = Quaternion.Euler(0, 0, 90);

            // Half a cell minus one, in the board's cell-size units. For example, a cell size of 4
            // gives 4 / 2 - 1 = 1. The division is an integer division.
            _cellOffset = _controller.BoardAnalatyzer.CellSize / 2 - 1;

            ResetStartPosition();
        }
        #endregion

        #region Public Methods

        public void ResetStartPosition()
        {
            // Start props are stored in cell units and scaled to local units here. For example,
            // start (2,3) with a cell size of 4 gives (8,12).
            var startPosition = _controller.BoardSetup.GetSelectedShipProps(_referenceShip.Id).start;
            startPosition.x *= _controller.BoardAnalatyzer.CellSize;
            startPosition.y *= _controller.BoardAnalatyzer.CellSize;

            _placedShip = null;
            _isInsideBoard = false;
            
            // Finishing any running position tween first stops it from pulling the ship away from
            // the start spot after it is set.
            CancelPositionTween();
            CancelDrag();

            transform.localPosition = startPosition;
            Rotate(_startRotation);
            ResetColor();
        }
        #endregion

        #region Methods

        // ==========================================================================================
        // Unity Methods ============================================================================

        private void Update()
        {
            // While not dragging, any pending position tween is finished every frame, so the ship
            // never drifts once released.
            if (_isDragging == false)
            {
                CancelPositionTween();
                return;
            }
            
            var mousePosition = Vector3.zero;
            
            float speed = 100;
            
            if(_currentTouch != null)
            {
                mousePosition = _controller.GetWorldPosition(_currentTouch.position);
                // Screen-space y is in pixels. Near the bottom edge (under 200 px) the ship is
                // lifted higher above the finger so it stays visible.
                Vector3 viewportPosition = Camera.main.WorldToScreenPoint(_touchable.transform.position);
                if(viewportPosition.y < 200)
                    mousePosition.y += _standbySize * 1.3f;
                else
                    mousePosition.y += _standbySize;
            }

            var cell = _controller.BoardAnalatyzer.GetCellAtPosition(mousePosition);
            // When off-board, over no cell, or over an occupied cell, the ship snaps toward the
            // nearest free cell at a much lower speed.
            if(IsInsideBoard == false || cell == null || cell.ship)
            {
                speed = 5;
                cell = _controller.BoardAnalatyzer.GetNearestFreeCell(mousePosition);
            }

            // If no free cell exists, the ship stays where it is this frame.
            if(cell == null)
                return;

            var position = cell.transform.position - PositionOffset;

            if(transform.position != position)
            {
                // In cells, as the speeds below are.
                var distance = (position - transform.position).magnitude / _controller.BoardAnalatyzer.CellSize;
                // Duration = distance / (speed * 10). For example, a distance of 10 gives 0.01 s
                // at speed 100 but 0.2 s at speed 5, so fallback snapping is visibly slower.
                var duration = distance / (speed * 10);

                // The tween is restarted every frame the target differs, so only the latest target
                // is followed.
                CancelPositionTween();
                _positionTween = transform.DOMove(position, duration);
            }
        }

        public void Show()
        {
            var position = _controller.BoardSetup.GetSelectedShipProps(_referenceShip.Id).start;
            position.x *= _controller.BoardAnalatyzer.CellSize;
            position.y *= _controller.BoardAnalatyzer.CellSize;
            position.z = 0;

            transform.localPosition = position;
            
            Rotate(_startRotation);
            
            gameObject.SetActive(true);
            // The root scales to the standby size while the graphics container scales to one. The
            // two scales multiply.
            transform.DOScale(Vector3.one * _standbySize, 0.3f)
                .SetEase(Ease.OutBack);

            AnimateScale(Vector3.one);
        }

        public void Hide()
        {
            // Killing all transform tweens keeps an in-flight Show or move from fighting the
            // shrink.
            transform.DOKill();
            transform.DOScale(0, 0.2f)
                .OnComplete(() => gameObject.SetActive(false));

            AnimateScale(Vector3.zero);
        }
        
        public void AnimateScale(Vector3 scale)
        {
            _graphicsContainer.DOKill();
            
            _graphicsContainer.DOScale(scale, 0.4f)
                .SetEase(_scaleAnimationCurve);
        }

        public void UpdateSortingOrder(int index)
        {
            // The sorting order is always relative to the value captured in Init, so repeated
            // calls do not accumulate.
            SetSortingOrder(_baseSortingOrder + index);
        }

        private void SetSortingOrder(int sortingOrder)
        {
            _sortingGroup.sortingOrder = sortingOrder;
        }
        // ==========================================================================================

        // ==========================================================================================
        // UI Methods ===============================================================================
        public void SetRotationElementColor(Color color)
        {
            // Edit-element colours change only for a placed ship.
            if (IsPlaced == true)
            {
                _editElements.SetRotationElementColor(color);
            }
        }

        public void SetRotateArrowUpElementColor(Color color)
        {
            if (IsPlaced == true)
            {
                _editElements.SetArrowColorUp(color);
            }
        }

        public void SetRotateArrowDownElementColor(Color color)
        {
            if (IsPlaced == true)
            {
                _editElements.SetArrowColorDown(color);
            }
        }
        // ==========================================================================================

        // ==========================================================================================
        // Placement Methods ========================================================================

        public void ResetPlacement(bool checkIfAllShipsArePlaced = true)
        {
            // Outside the Placement state the call does nothing, so placed cells are kept once the
            // game starts.
            if(_controller.BoardController.State != BoardControllerState.Placement)
                return;

            if(_placedShip)
                _placedShip.RemoveCells();

            _placedShip = null;
            _isInsideBoard = false;
            Rotate(_startRotation);

            // For an inactive object the pose is reset but colour and position are left untouched.
            if (gameObject.activeInHierarchy == false) return;

            ResetColor();
            ResetStartPosition();
        }
        
        public void CancelDrag()
        {
            if (_isDragging == false)
                return;

            _isDragging = false;
            _touchable.CancelClick();
            
            transform.DOKill();
        }
        
        public void CancelPositionTween(bool invokeOnComplete = false)
        {
            if (_positionTween != null)
            {
                // Jumping to the end before killing leaves the ship at the tween's target, not
                // midway.
                _positionTween.Goto(_positionTween.Duration());
                if (invokeOnComplete == true)
                {
                    _positionTween.Complete();
                }
                else
                {
                    _positionTween.Kill();
                }
                _positionTween = null;
            }
        }

        public void ResetColor()
        {
            // Validation runs before _isInsideBoard is cleared, so it sees the current flag.
            // Afterwards the current pose becomes the "last" pose.
            SetColorValidation();
            _isInsideBoard = false;
            _lastPosition = transform.position;
            _lastRotation = Rotation;
        }

        public void SetColorValidation()
        {
            var isValid = Validate();
            SetCellColorValidation();

            if (isValid == false)
            {
                _renderer.color = _overlappingColor;
            }
            else
            {
                _renderer.color = _neutralColor;
            }
        }

        public void SetColorPlaced()
        {
            _renderer.color = _neutralColor;
        }

        public void SetCellColorValidation()
        {
            foreach(var cell in _controller.BoardAnalatyzer.Cells)
            {
                // Cells occupied by other ships keep their validation colour. Free cells and this
                // ship's own cells go neutral.
                if (cell.ship != null && cell.ship != this)
                {
                    cell.SetColorValidation();
                }
                else
                {
                    cell.SetColorNeutral();
                }
            }
        }

        /// <summary>
        /// The footprint is checked at both the current pose and the last stored pose. The result
        /// is false if outside the board or if either footprint touches a cell held by another
        /// ship.
        /// </summary>
        private bool Validate()
        {
            // Every cell is first painted with its validation colour, before any early return.
            foreach(var cell in _controller.BoardAnalatyzer.Cells)
            {
                cell.SetColorValidation();
            }

            if (_isInsideBoard == false)
            {
                return false;
            }

            var position = PositionWithOffset;
            var lastPosition = _lastPosition + LastCellPositionOffset;
            var ignoreList = new List<BattleshipCell>();

            Bounds bounds = new Bounds(position, RotatedSize);
            Bounds boundsLast = new Bounds(lastPosition, RotatedSize);
            for (int i = 0; i < _controller.BoardAnalatyzer.Cells.Count; i++)
            {
                var cell = _controller.BoardAnalatyzer.Cells[i];

                if (cell.Collider.bounds.CeilIntersects(bounds) == false && cell.Collider.bounds.CeilIntersects(boundsLast) == false)
                {
                    continue;
                }

                if (cell.ship != null && cell.ship != this)
                {
                    return false;
                }

                ignoreList.Add(cell);
            }

            return true;
        }
        
        private BattleshipCell GetCellAtPosition(Vector3 position)
        {
            var gridPosition = position - _controller.BoardAnalatyzer.GridOrigin;

            // The int cast truncates toward zero. Positions just left of or below the grid origin
            // therefore map to column or row 0, not -1.
            var gridX = (int) (gridPosition.x / _controller.BoardAnalatyzer.CellSize);
            var gridY = (int) (gridPosition.y / _controller.BoardAnalatyzer.CellSize);

            return _controller.BoardAnalatyzer.GetCellInGrid(gridX, gridY);
        }

        private BattleshipCell GetCellAtPosition()
        {
            var position = transform.position + PositionOffset;

            return GetCellAtPosition(position);
        }

        private BattleshipCell GetCellAtLastPosition()
        {
            var position = _lastPosition + LastCellPositionOffset;

            return GetCellAtPosition(position);
        }

        private void Rotate()
        {
            // Rotation steps through 0, 90, 180 and 270, then wraps back to 0.
            var rotation = Rotation + 90;
            if (rotation >= 360)
            {
                rotation = 0;
            }

            Rotate(rotation);
        }

        private void Rotate(int rotation, bool checkIfAllShipsArePlaced = true)
        {
            // The animation starts before Rotation changes, but the offset used just below already
            // reflects the new rotation.
            AnimateRotation(rotation);
            Rotation = rotation;
            
            var cell = GetCellAtPosition();
            if(cell != null)
            {
                // After turning, the ship is re-snapped around the cell it now covers, so a
                // rotated footprint can be pulled back inside the borders.
                TryToPlaceInValidCell(cell.transform.position);
            }

            // In Placement, the colour and last pose refresh. In GameOn, only validation colouring
            // runs.
            if(_controller.BoardController.State == BoardControllerState.Placement)
            {
                ResetColor();
            }
            else if(_controller.BoardController.State == BoardControllerState.GameOn)
            {
                RemoveShip(checkIfAllShipsArePlaced);
            }
        }

        public void SetRotation(int rotation)
        {
            Rotation = rotation;
            transform.localEulerAngles = Vector3.forward * Rotation;
        }

        private void AnimateRotation(int rotation)
        {
            _graphicsContainer.DOLocalRotate(Vector3.forward * rotation, 0.3f)
                .SetEase(Ease.OutBack);
        }

        public void SetPlacedShip(BattleshipShip ship, bool animated = false, bool playAudio = false)
        {
            _placedShip = ship;
            PlaceShip();
        }

        public void PlaceShip(bool checkIfAllShipsArePlaced = true, bool playAudio = false)
        {
            if(_placedShip == null)
            {
                return;
            }

            Debug.Log($"{_referenceShip.Id} is placing at {_placedShip.Position}", _placedShip);
            RemoveShip(checkIfAllShipsArePlaced);

            PlaceShipEmpty(_placedShip.First);

            if(playAudio)
            {
                Audio.PlayOneShot(Audio.getSFX(36));
            }
        }

        private void PlaceShipEmpty(BattleshipCell cell)
        {

            // ShipManager creates the board ship, which replaces the reference held in _placedShip
            // before the cell is linked.
            _placedShip = ControllerBattleship.ShipManager.AddShip(_placedShip.transform.localPosition, Rotation, _referenceShip.Id);

            _placedShip.First = cell;
            _placedShip.transform.position = cell.transform.position + _placedShip.PositionOffset;

            // Once the board ship is revealed, this placement piece returns to its start and
            // hides.
            _placedShip.onReveal += () =>
            {
                ResetPlacement();
                ResetStartPosition();
                Hide();
            };

            cell.ship = _placedShip;
            // This overrides the cell-based position set above with this piece's own offset
            // position.
            _placedShip.transform.position = PositionWithOffset;

            ControllerBattleship.ShipManager.Shoot(x => x.ship == _placedShip);

            _placedShip.AddPlacedCells();
        }

        public void PlaceInCell(BattleshipCell cell)
        {    
            // Placing always restores the start rotation, not the rotation chosen while dragging.
            Rotate(_startRotation);
            ResetColor();

            PlaceShip();
        }

        private Vector3 GetOffsetWithRotation(int rotation)
        {
            // Offset = (half rotated size - 1) * cell size, negated at 90 and 180. For example,
            // size (3,1) with a cell size of 2 gives (0.5,-0.5) * 2 = (1,-1), or (-1,1) when
            // flipped.
            var halfSize = RotatedSize / 2;

            // offset calculation
            var offset = halfSize - Vector2.one;
            offset *= _controller.BoardAnalatyzer.CellSize;
            
            var flip = rotation == 90 || rotation == 180;
            offset.x *= flip ? -1 : 1;
            offset.y *= flip ? -1 : 1;

            return offset;
        }
        
        private Vector3 TryToPlaceInsideBoard()
        {
            var position = transform.position;
            return TryToPlaceInsideBoard(position);
        }
        
        private Vector3 TryToPlaceInsideBoard(Vector3 position)
        {
            // Up to 72 one-unit steps are probed per direction.
            const float tries = 36 * 2;

            Bounds bounds = new Bounds(PositionWithOffset, RotatedSize);

            // If the ship's footprint overlaps the cell under it, the code probes in four
            // directions for a spot free of ships.
            if (GetCellAtPosition(position)?.Collider.bounds.CeilIntersects(bounds) == true)
            {
                var lastPosition = transform.position;
            
                MoveToFreePosition(CellAnalyzer.Instance.CellsSide.up, tries);
                MoveToFreePosition(CellAnalyzer.Instance.CellsSide.down, tries);
                MoveToFreePosition(CellAnalyzer.Instance.CellsSide.left, tries);
                MoveToFreePosition(CellAnalyzer.Instance.CellsSide.right, tries);

                // The transform is restored to its pre-probe position. Only the transitions
                // started while probing move it.
                transform.position = lastPosition;
            }
            else if (_controller.BoardAnalatyzer.IsInsideBoard(this))
            {
                _transition.InterpretaTransizione(transform, position, _transition.durata);
                return position;
            }
            else
            {
                return TryToPlaceInValidCell(position);
            }

            // Zero is returned only from the overlap branch.
            return Vector3.zero;

            void MoveToFreePosition(Vector3 direction, float maxTries)
            {
                var mask = LayerMask.GetMask("Ship");
                Vector3 newPosition;
                var startPosition = transform.position;
                RaycastHit2D hit;
                // The loop bound is inclusive, so there are maxTries + 1 probes, starting at zero
                // offset.
                for (var i = 0; i <= maxTries; ++i)
                {
                    newPosition = startPosition + direction * i;
                    // The ray casts only against the "Ship" layer and runs without a length limit.
                    hit = Physics2D.Raycast(newPosition, direction, Mathf.Infinity, mask);
                    if(hit == false)
                    {
                        _transition.InterpretaTransizione(transform, newPosition, _transition.durata);
                        break;
                    }
                }
            }
        }
        
        private Vector3 TryToPlaceInValidCell(Vector3 position)
        {
            var cellPosition = CellAnalyzer.Instance.GetNearestCellPosition(position, Rotation, _referenceShip.Size, out var gird );
            
            position = cellPosition - PositionOffset;

            // granular correction

            var roundedPosition = position;
            // Position is rounded to whole units. When the cell position differs, it takes the
            // rounded value, shifted down one cell if the cell was below it. For example, cell x
            // 3.4 with rounded 4 becomes 4 - cell size.
            roundedPosition.x = Mathf.RoundToInt(position.x);
            roundedPosition.y = Mathf.RoundToInt(position.y);

            var correctedCellPosition = cellPosition;
            if(cellPosition.x != roundedPosition.x) {
                correctedCellPosition.x = roundedPosition.x;

                if(cellPosition.x < roundedPosition.x) {
                    correctedCellPosition.x -= CellAnalyzer.Instance.CellSize;
                }
            }
            if(cellPosition.y != roundedPosition.y) {
                correctedCellPosition.y = roundedPosition.y;

                if(cellPosition.y < roundedPosition.y) {
                    correctedCellPosition.y -= CellAnalyzer.Instance.CellSize;
                }
            }
            
            cellPosition = correctedCellPosition;

            //correct extremities

            var correctedPosition = correctedCellPosition - PositionOffset;
            // Borders sit one cell inside the board edges. A position beyond a border is clamped
            // to one cell outside that border, which is the board edge itself.
            var leftBorder = _controller.BoardAnalatyzer.Left + CellAnalyzer.Instance.CellSize;
            var rightBorder = _controller.BoardAnalatyzer.Right - CellAnalyzer.Instance.CellSize;
            var bottomBorder = _controller.BoardAnalatyzer.Bottom + CellAnalyzer.Instance.CellSize;
            var topBorder = _controller.BoardAnalatyzer.Top - CellAnalyzer.Instance.CellSize;

            if(correctedPosition.x < leftBorder)
                correctedPosition.x = leftBorder - CellAnalyzer.Instance.CellSize;

            else if(correctedPosition.x > rightBorder)
                correctedPosition.x = rightBorder + CellAnalyzer.Instance.CellSize;

            if(correctedPosition.y < bottomBorder)
                correctedPosition.y = bottomBorder - CellAnalyzer.Instance.CellSize;

            else if(correctedPosition.y > topBorder)
                correctedPosition.y = topBorder + CellAnalyzer.Instance.CellSize;

            _transition.InterpretaTransizione(transform, correctedPosition, _transition.durata);

            return correctedPosition;
        }

        private void AnimatePlacement(Vector3 targetPosition, Action callback)
        {
            AnimatePlacement(transform.position, targetPosition, callback);
        }

        private void AnimatePlacement(Vector3 fromPosition, Vector3 targetPosition, Action callback)
        {
            CancelPositionTween(true);
            _transition.InterpretaTransizione(transform, targetPosition, _transition.durata);
            callback?.Invoke();
        }

        public void RemoveShip(bool checkIfAllShipsArePlaced = true)
        {
            SetColorValidation();
        }
        #endregion

        private void OnPress(Tocco touch)
        {
            _isDragging = true;

            // move away from the board if the ship was already placed
            if (IsPlaced == true)
            {
                // A placed ship is lifted off the board by the cell's centre plus a quarter of the
                // cell width, so it leaves its slot when grabbed.
                var offset = -MisureManager.I.Cell.centro - Vector3.up * (MisureManager.I.Cell.scala.x * 0.25f);

                transform.position += offset;
                SetColorValidation();

                if(_editElements)
                {
                    _editElements.gameObject.SetActive(false);
                }
            }

            CancelPositionTween();

            // The overlap colour is shown for the whole drag until validation repeats.
            _renderer.color = _overlappingColor;
            _transition.InterpretaTransizione(transform, EditElements ? MisureManager.I.Cell.offsetCentro : MisureManager.I.Cell.centro,
                _transition.durata);
            ControllerBattleship.MusicManager.SetActive(false);
        }
        
        private void OnKeep(Tocco touch) 
        {
            _currentTouch = touch;
            if (_isDragging == false)
                return;

            // The ship follows the finger directly only when no snapping tween is running.
            if (_positionTween == null)
            {
                var position = transform.position;

                // touch.position is in screen pixels: the ship goes to the world point under the finger.
                var worldTouchPosition = _controller.GetWorldPosition(touch.position);
                position = new Vector3(worldTouchPosition.x, worldTouchPosition.y, position.z);

                transform.position = position;
            }

            _isInsideBoard = _controller.BoardAnalatyzer.IsInsideBoard(this);
            // The returned position is discarded because the method starts its own movement.
            _ = TryToPlaceInsideBoard();
            SetColorValidation();
            if (EditElements != null)
            {
                EditElements.gameObject.SetActive(false);
            }
        }
        
        private void OnRelease(Tocco touch) 
        {
            CancelPositionTween();

            var placingCell = GetCellAtPosition();
            var lastCell = GetCellAtLastPosition();

            // Releasing on an invalid spot returns early. The drag stays active, so the ship keeps
            // snapping in Update.
            if (IsInsideBoard == false || placingCell == null || placingCell.ship != null)
            {
                return;
            }
            
            // place ship at position
            CancelDrag();

            PlaceInCell(placingCell);

            // The placed pose becomes the "last" pose, which Validate also checks against.
            _lastPosition = transform.position;
            _lastRotation = Rotation;

            // The previous cell is freed only if it still points at this piece and differs from
            // the new one.
            if(placingCell != lastCell && lastCell != null)
            {
                if(lastCell.ship == this)
                {
                    lastCell.ship = null;
                }
            }

            ControllerBattleship.MusicManager.SetActive(true);

            if (EditElements != null)
            {
                EditElements.gameObject.SetActive(true);
            }


            // This is reported after PlaceInCell, so it uses the cell under the final pose.
            ControllerBattleship.ShipManager.OnShipMoved(GetCellAtPosition().transform.position, _referenceShip.Id);
        }

        private void StopDragging()
        {
            CancelDrag();
        }

        private bool IsVertical(int rotation)
        {
            return rotation % 180 == 0;
        }

        // The board ship this piece stands for has moved: the piece goes with it.
        private void OnReferenceShipMoved()
        {
            transform.position = _referenceShip.transform.position - PositionOffset;
            SetColorValidation();
        }
    }

}
